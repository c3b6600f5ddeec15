/*
 * Manages a queue of popup windows through one persistent singleton. m_popList holds the queued
 * PopupBase objects with index 0 as the head; OpenPop places a new popup by insert type and opens
 * it at once unless something is already running, while m_popUpRunning records whether a popup is
 * open. RemovePopFromList and CheckNextPop advance the queue: the closed popup leaves the list,
 * then the new head is opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSystem : MonoBehaviour
{
    // public flags
    public enum PopupWindowType
    {
        ALERT_DIALOG = 0,
        END_GAME = 1,
        BUY_COIN = 2,
        INSTANT_UNLOCK = 3,
        SETTINGS = 4,
        PAUSED = 5,
        REVIVE = 6,
        BUY_ENERGY = 7,
        BUY_GEM = 8,
        INSTANT_UNLOCK_BASIC = 9,
        FREE_CARD = 10,
        BUY_CARD = 11,
        CARD_INTRODUCTION = 12,
        REMOVE_ACTIVE = 13,
        CARD_INFO = 14,
        LANGUAGES = 15,
        NOTI_CLAIM = 16,
        JOURNEY_ENDGAME = 17,
        JOURNEY_CHIPS_LOCK = 18,
        JOURNEY_END_GATE = 19,
        JOURNEY_PAUSE = 20,
        TUTORIAL_TV = 21,
        VIDEO_ADS = 22,
        GOOGLE_PLAY = 23,
        HUNTER_PACK = 24,
    }

    // public property
    public bool HasPopStack()
    {
        return (m_popList.Count > 0);
    }

    // public property
    public bool HasAnyPopAppear()
    {
        // True if any queued popup's object is active, not only the head's.
        for (int i = 0; i < m_popList.Count; i++)
        {
            if (m_popList[i].gameObject.activeSelf == true)
            {
                return true;
            }
        }
        return false;
    }

    public void TerminateAllPop()
    {
        // The loop ends only if each CloseThePopImmediately call takes its popup out of m_popList;
        // otherwise the head never changes and it never finishes.
        while (m_popList.Count > 0)
        {
            m_popList[0].CloseThePopImmediately();
        }
    }

    public void CloseFirstPopUp()
    {
        // Does nothing when the queue is empty or its head is hidden.
        if (m_popList.Count <= 0 || m_popList[0].gameObject.activeSelf == false)
        {
            return;
        }

        m_popList[0].OnBackPressed();
    }

    // public member
    protected bool m_popUpRunning = false;
    public bool IsPopRunning
    {
        get { return m_popUpRunning; }
    }

    protected List<PopupBase> m_popList;

    // core-------------------------------------------------------------------
    protected static PopupSystem instance;
    public static PopupSystem Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later copy.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(instance);
        }

        m_popList = new List<PopupBase>();
    }

    //--------------------------------------------------------------------------
    public PopupBase OpenPop(PopupWindowType _popWindowType, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod _popMethodType = GlobalDefination.PopUpMethod.DIRECT)
    {
        // Fetches the popup object by the enum member name and hands it to the GameObject
        // overload.
        GameObject popObj = Util.getPopUp(_popWindowType.ToString());

        return OpenPop(popObj, _popInsertType, _popMethodType);
    }

    /// <summary>
    /// Reparents the popup under this object at its origin, then acts by insert type: QUEUE appends
    /// and waits if something runs, FIRST_COMING takes the head and always opens, and
    /// RIGHT_AFTER_THIS goes second behind a running popup.
    /// </summary>
    public PopupBase OpenPop(GameObject _popObj, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod _popMethodType = GlobalDefination.PopUpMethod.DIRECT)
    {
        // setup the instance to keep tracking
        PopupBase _popScript = _popObj.GetComponent<PopupBase>();

        // this is the parent to make the hierarchy in editor in order
        _popObj.transform.parent = transform;
        _popObj.transform.localPosition = Vector3.zero;

        // Locate it and setup the first position
        _popScript.ReadyThePop();
        _popScript.m_popMethod = _popMethodType;

        if (_popInsertType == GlobalDefination.PopInsertType.QUEUE)
        {
            // insert this window to the tail of the stack
            m_popList.Insert(m_popList.Count, _popScript);

            // if no pop running, it could be executed now.
            if (IsPopRunning == false)
            {
                _popScript.OpenThePop();
                m_popUpRunning = true;
            }
		}
        else if (_popInsertType == GlobalDefination.PopInsertType.FIRST_COMING)
        {
            // insert this window to the head of the stack
            m_popList.Insert(0, _popScript);

            // The previous head is now at index 1; the new popup opens only in the hide callback,
            // after the old one has been hidden.
            if (HasAnyPopAppear())
            {
                m_popList[1].HideThePop(() => {
                    _popScript.OpenThePop();
                    m_popUpRunning = true;
                });
            }
            else
            {
                _popScript.OpenThePop();
                m_popUpRunning = true;
            }
        }
        else if (_popInsertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS)
        {
            // insert right after the running window, or open it now if none runs
            if (IsPopRunning)
            {
                // Index 1 makes it the next to open once the running head leaves the list.
                m_popList.Insert(1, _popScript);
            }
            else
            {
                m_popList.Add(_popScript);
                _popScript.OpenThePop();
                m_popUpRunning = true;
            }
        }

        return _popScript;
    }

    public void RemovePopFromList(PopupBase _thePop)
    {
        m_popList.Remove(_thePop);
    }

    /// <summary>
    /// Opens whatever is at the head, so the finished popup must already be out of the list; an
    /// empty list just clears the running flag.
    /// </summary>
    public void CheckNextPop()
    {
        // find the next in the queue
        if (m_popList.Count > 0)
        {
            m_popList[0].OpenThePop();
            m_popUpRunning = true;
        }
        else
        {
            m_popUpRunning = false;
        }
    }

    public PopupBase GetLastPopUp()
    {
        // Throws ArgumentOutOfRangeException when no popup is queued.
        return m_popList[m_popList.Count - 1];
    }
}
