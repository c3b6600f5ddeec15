using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial steps the player has reached, kept in GameDataManager.TutorialDataList. The component lives
/// in the tutorial scene only, so Instance is null elsewhere.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
	public enum TutorialStep { REACH_LIMIT }

	public static TutorialSystem Instance { get; private set; }

	public bool m_isTutorialRunning;

	protected virtual void Awake() {
		Instance = this;
	}

	protected virtual void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	// Gives every step missing from the list an entry, locked unless _unlocked.
	public static void InitTutorialData(bool _unlocked) {
		List<TutorialData> _list = GameDataManager.TutorialDataList;
		foreach(TutorialStep _step in System.Enum.GetValues(typeof(TutorialStep))) {
			if(!_list.Exists(ni => ni.Step == _step)) {
				_list.Add(new TutorialData() { Step = _step, IsLocked = !_unlocked });
			}
		}
	}

	// Locks every step again, as for a new player.
	public static void reset() {
		foreach(TutorialData _data in GameDataManager.TutorialDataList) {
			_data.IsLocked = true;
		}
	}

	// A step with no entry counts as locked.
	public static bool CheckTutorialStepIsLocked(TutorialStep _step) {
		TutorialData _data = GameDataManager.TutorialDataList.Find(ni => ni.Step == _step);
		return _data == null || _data.IsLocked;
	}

	// Back key while the tutorial runs (GameSystem). The tutorial flow itself is not in the project.
	public void OnTouchInputReceiver() {
	}
}
