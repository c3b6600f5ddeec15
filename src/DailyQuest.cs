/*
 * Runs one daily quest popup from setup to removal. ReadyThePop hides it, and a SetContent
 * overload fills the card for a fish or weapon quest and starts the countdown. OpenThePop then
 * tweens it in. Closing tweens it out, and then TerminatePop takes it off MissionPopupSystem's
 * list, asks for the next popup and destroys the object. m_isAnimating stays true while a tween
 * runs, and during that time the close button does nothing.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// The daily quest popup (MissionPopupSystem): the quest card, the kill progress, the time left
/// until the quest expires and, for a reward, the drawers. Tweens ignore timeScale. Its close
/// button's tk2dUIItem sends "OnCloseClicked" to this object.
/// </summary>
public class DailyQuest : MonoBehaviour {
	public GameObject m_popMain;
	public tk2dBaseSprite m_popBlackBg;
	public QuestContent m_content;
	public tk2dTextMesh m_txtProgress;
	public tk2dTextMesh m_txtTimeLeft;
	public GameObject m_completedObj;
	public MissionDrawerController m_drawer;

	[NonSerialized]
	public UnlockSystem.UnlockPopupMethod m_popMethod;

	protected bool m_isAnimating;
	protected TimerCountDown m_timer;

	public void ReadyThePop() {
		m_isAnimating = false;
		m_drawer.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void SetContent(int _step, bool _isNew, GlobalDefination.GameMap _map, string _fishSprite, string _startTime, float _maxTime, int _current, int _target, bool _showCompleted) {
		m_content.setInit();
		m_content.setFishMission(_map, _fishSprite, _target);
		setCommon(_isNew, _startTime, _maxTime, _current, _target, _showCompleted);
	}

	public void SetContent(int _step, bool _isNew, GlobalDefination.PowerType _weapon, string _startTime, float _maxTime, int _current, int _target, bool _showCompleted) {
		m_content.setInit();
		m_content.setWeaponMission(_weapon, _target);
		setCommon(_isNew, _startTime, _maxTime, _current, _target, _showCompleted);
	}

	public void InitNumberOfDrawer(MissionDrawerController.DrawerType _type) {
		m_drawer.Init(_type);
		m_content.setRewardShown((int)_type);
	}

	// The quest lives _maxTime seconds from _startTime (a UTC DateTime in binary form).
	protected void setCommon(bool _isNew, string _startTime, float _maxTime, int _current, int _target, bool _showCompleted) {
		m_content.setNew(_isNew);
		// Current is capped at target, so 12 kills of 10 reads 10/10.
		Util.Settk2dTextMesh(m_txtProgress, Mathf.Min(_current, _target).ToString("N0") + "/" + _target.ToString("N0"));
		// The completed mark needs both the caller's flag and the target reached.
		m_completedObj.SetActive(_showCompleted && _current >= _target);
		m_timer = new TimerCountDown();
		m_timer.Init(DateTime.FromBinary(Convert.ToInt64(_startTime)));
		// The countdown length is _maxTime cut to whole seconds, so 86400.9 runs 86400.
		m_timer.SetTimeRoundInSeconds((int)_maxTime);
		// Each part is padded to two digits with seconds floored, so 5 h 7 m 3 s shows 05:07:03.
		m_timer.m_OnUpdate += (h, m, s) => Util.Settk2dTextMesh(m_txtTimeLeft, string.Format("{0:00}:{1:00}:{2:00}", h, m, Mathf.Floor(s)));
		m_timer.m_OnTimeUp += () => Util.Settk2dTextMesh(m_txtTimeLeft, "00:00:00");
		// One update at once fills the time text before the popup's first frame.
		m_timer.Update();
	}

	void Update() {
		if(m_timer != null)
			m_timer.Update();
	}

	public void OpenThePop() {
		m_isAnimating = true;
		gameObject.SetActive(true);
		// From starts at the tweenParms value and ends at the current place; its OnAppearingDone
		// clears m_isAnimating.
		HOTween.From(m_popMain.transform, 0.5f, tweenParms(EaseType.EaseOutBack, OnAppearingDone));
		HOTween.To(m_popBlackBg, 0.5f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0.4f)).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

	public void OnBackPressed() {
		CloseThePop();
	}

	void OnCloseClicked() {
		if(!m_isAnimating)
			CloseThePop();
	}

	public void CloseThePop() {
		m_isAnimating = true;
		// Taken off the list as the close starts; TerminatePop removes it again at the end, which
		// also covers CloseThePopImmediately skipping this call.
		MissionPopupSystem.Instance.RemovePopFromList(this);
		HOTween.To(m_popMain.transform, 0.5f, tweenParms(EaseType.EaseInBack, TerminatePop));
		HOTween.To(m_popBlackBg, 0.5f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

	public void CloseThePopImmediately() {
		TerminatePop();
	}

	protected void TerminatePop() {
		MissionPopupSystem.Instance.RemovePopFromList(this);
		MissionPopupSystem.Instance.CheckNextPop();
		DestroyImmediate(gameObject);
	}

	protected void OnAppearingDone() {
		m_isAnimating = false;
	}

	// Scale: from/to zero; the slides: from/to one screen above or to the left of the resting spot.
	protected TweenParms tweenParms(EaseType _ease, TweenDelegate.TweenCallback _onComplete) {
		TweenParms _parms = new TweenParms().Ease(_ease).OnComplete(_onComplete).UpdateType(UpdateType.TimeScaleIndependentUpdate);
		if(m_popMethod == UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER)
			return _parms.Prop("localPosition", Vector3.up * ScreenManager.Instance.Height);
		if(m_popMethod == UnlockSystem.UnlockPopupMethod.LEFT_TO_CENTER)
			return _parms.Prop("localPosition", Vector3.left * ScreenManager.Instance.Width);
		// Any other method falls back to scaling. Open and close share these parms, so the open's
		// start is the close's end.
		return _parms.Prop("localScale", Vector3.zero);
	}
}
