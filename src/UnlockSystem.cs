/*
 * Singleton that keeps a list of popups where index 0 is the one shown, or the next to show.
 * OpenPop parents a popup under this object, readies it and places it according to the insert
 * type. When each popup ends it removes itself and calls CheckNextPop, which opens the new head
 * or, if the list is empty, clears the running flag and raises the finish event. m_popList is
 * created in Start, so the other methods need Start to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnlockSystem : Singleton<UnlockSystem> {
	public enum UnlockWindowType
    {
        UNLOCK_ZONE,
        RANK_UP,
        UNLOCK_WEAPON_UTILITY,
        UNLOCK_COLLECTION_INFO,
        UNLOCK_IAP_DOUBLECOIN,
        UNLOCK_IAP_ENERGYCAP,
        UNLOCK_IAP_MONEY,
        UNLOCK_ZONE_COMPLETE_COLLECTION,
        UNLOCK_CARD_INFO,
        UNLOCK_INGAME_CARD,
        UNLOCK_IAP_GHOST,
        UNLOCK_MASTER_HUNTER,
		UNLOCK_IAP_HUNTER_PACK
    }

    public enum UnlockPopupMethod
    {
        SCALE_TO_CENTER,
        TOP_TO_CENTER,
        LEFT_TO_CENTER
    }

    /// <summary>
    /// True from the moment a pop opens until CheckNextPop finds the list empty.
    /// </summary>
    protected bool                  m_popUpRunning            = false;
    protected List<UnlockBase>      m_popList                 = null;

    /// <summary>
    /// Raised each time CheckNextPop finds the list empty; setFinishEvent adds handlers with +=.
    /// </summary>
    public Action                   m_popUpFinishRunEvent     = null;

    void Start()
    {
        m_popList = new List<UnlockBase>();
    }

    public bool HasPopStack()
    {
        return m_popList.Count > 0;
    }

    /// <summary>
    /// Queued pops were hidden by ReadyThePop, so this is true only when some pop is on screen.
    /// </summary>
    public bool HasAnyPopAppear()
    {
        for (int i = 0; i < m_popList.Count; ++i)
        {
            if (m_popList[i].gameObject.activeSelf)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each CloseThePopImmediately removes the head, so the loop ends once the list is empty. Each
    /// removal also runs CheckNextPop, which opens the new head and fires the finish event after
    /// the last one.
    /// </summary>
    public void TerminateAllPop()
    {
        while (m_popList.Count > 0)
        {
            m_popList[0].CloseThePopImmediately();
        }
    }

    /// <summary>
    /// A back press goes to the head pop only when it is visible.
    /// </summary>
    public void CloseFirstPopUp()
    {
        if (m_popList.Count > 0 && m_popList[0].gameObject.activeSelf)
            m_popList[0].OnBackPressed();
    }
    
    public UnlockBase OpenPop(UnlockWindowType _popWindowType, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, UnlockPopupMethod _popMethodType = UnlockPopupMethod.SCALE_TO_CENTER )
    {
        // Looks up the popup object by the enum's name through Util.getUnlockPopUp and passes it
        // on to the GameObject overload.
        return OpenPop(Util.getUnlockPopUp(_popWindowType.ToString()), _popInsertType, _popMethodType);
    }

    public UnlockBase OpenPop(GameObject _popObj, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, UnlockPopupMethod _popMethodType = UnlockPopupMethod.SCALE_TO_CENTER)
    {
        UnlockBase lockObj = _popObj.GetComponent<UnlockBase>();

        _popObj.transform.parent = transform;
        _popObj.transform.localPosition = Vector3.zero;

        // ReadyThePop hides the object first; m_popMethod is set afterwards and is read only when
        // the pop opens or closes.
        lockObj.ReadyThePop();
        lockObj.m_popMethod = _popMethodType;

        // QUEUE appends the pop and opens it at once only if none is running; otherwise
        // CheckNextPop opens it when it reaches the head.
        if (_popInsertType == GlobalDefination.PopInsertType.QUEUE)
        {
            m_popList.Insert(m_popList.Count, lockObj);

            if (!IsPopRunning)
            {
                lockObj.OpenThePop();
                m_popUpRunning = true;
            }
        }
        else if (_popInsertType == GlobalDefination.PopInsertType.IMMEDIATELY)
        {
            // The current head is hidden but stays at index 1, so CheckNextPop reopens it once the
            // new pop ends.
            if (HasAnyPopAppear())
            {
                m_popList[0].HideThePop();
            }
            
            m_popList.Insert(0, lockObj);

            lockObj.OpenThePop();
            m_popUpRunning = true;
        }
        else if (_popInsertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS)
        {
            // While a pop runs, the new one goes in at index 1 to be next, so [A, B] becomes [A,
            // new, B].
            if (IsPopRunning)
                m_popList.Insert(1, lockObj);
            else
            {
                m_popList.Add(lockObj);

                lockObj.OpenThePop();
                m_popUpRunning = true;
            }
        }

        return lockObj;
    }

    /// <summary>
    /// Does nothing when the pop is absent, so UnlockBase's repeated removals are allowed.
    /// </summary>
    public void RemovePopFromList(UnlockBase _thePop)
    {
        m_popList.Remove(_thePop);
    }

    public void CheckNextPop()
    {
        if (m_popList.Count > 0)
        {
            m_popList[0].OpenThePop();
            m_popUpRunning = true;
        }
        else
        {
            m_popUpRunning = false;

            if (m_popUpFinishRunEvent != null)
                m_popUpFinishRunEvent();
        }
    }

    public void setFinishEvent(Action _event)
    {
        m_popUpFinishRunEvent += _event;
    }

    /// <summary>
    /// Returns the last item; on an empty list the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public UnlockBase GetLastPopUp()
    {
        return m_popList[m_popList.Count - 1];
    }

    public bool IsPopRunning
    {
        get { return m_popUpRunning; }
    }
}
