using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of mission popups, like PopupSystem: index 0 is shown (or next to show). A popup removes
/// itself when it closes and calls CheckNextPop. Views: Resources/PopUp/&lt;MissionWindowType&gt;.prefab.
/// </summary>
public class MissionPopupSystem : MonoSingleton<MissionPopupSystem> {
	public enum MissionWindowType { DAILY_QUEST }

	protected List<DailyQuest> m_popList = new List<DailyQuest>();
	protected bool m_popUpRunning;

	public bool HasAnyPopAppear() {
		for(int i = 0; i < m_popList.Count; i++) {
			if(m_popList[i].gameObject.activeSelf)
				return true;
		}
		return false;
	}

	public void TerminateAllPop() {
		while(m_popList.Count > 0)
			m_popList[0].CloseThePopImmediately();
	}

	public void CloseFirstPopUp() {
		if(m_popList.Count > 0 && m_popList[0].gameObject.activeSelf)
			m_popList[0].OnBackPressed();
	}

	public DailyQuest OpenPop(MissionWindowType _type, GlobalDefination.PopInsertType _insertType, UnlockSystem.UnlockPopupMethod _method) {
		GameObject _view = Util.getPopUp(_type.ToString());
		DailyQuest _pop = _view.GetComponent<DailyQuest>();
		_view.transform.parent = transform;
		_view.transform.localPosition = Vector3.zero;
		_pop.ReadyThePop();
		_pop.m_popMethod = _method;

		if(_insertType == GlobalDefination.PopInsertType.IMMEDIATE) {
			// The shown head is hidden and kept; it opens again when it is back at the head.
			if(HasAnyPopAppear())
				m_popList[0].gameObject.SetActive(false);
			m_popList.Insert(0, _pop);
		} else if(_insertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS && m_popUpRunning) {
			m_popList.Insert(1, _pop);
			return _pop;
		} else {
			m_popList.Add(_pop);
			if(m_popUpRunning)
				return _pop;
		}
		_pop.OpenThePop();
		m_popUpRunning = true;
		return _pop;
	}

	public void RemovePopFromList(DailyQuest _pop) {
		m_popList.Remove(_pop);
	}

	public void CheckNextPop() {
		m_popUpRunning = m_popList.Count > 0;
		if(m_popUpRunning)
			m_popList[0].OpenThePop();
	}
}
