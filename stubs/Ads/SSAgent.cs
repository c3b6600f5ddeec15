// Stand-in for the video-ad plug-in: a video "plays" for a second (real time, so also while paused) and reports its end;
// with no network no video is available, and one started fails.
using System;
using System.Collections;
using UnityEngine;

public class SSAgent : MonoBehaviour
{
	private static SSAgent m_instance;

	public static SSAgent Instance {
		get {
			createInstanceIfNeeded();
			return m_instance;
		}
	}

	public static void createInstanceIfNeeded() {
		if (m_instance == null) {
			GameObject _obj = new GameObject("SSAgent");
			DontDestroyOnLoad(_obj);
			m_instance = _obj.AddComponent<SSAgent>();
		}
	}

	public bool isVideoAdsAvailable(string _place) {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public bool showVideoAds(string _place, Action<bool> _callback) {
		if (!isVideoAdsAvailable(_place)) {
			Debug.Log("[Ads] no video \"" + _place + "\": offline");
			return false;
		}
		Debug.Log("[Ads] video \"" + _place + "\" plays");
		StartCoroutine(play(_place, _callback));
		return true;
	}

	private IEnumerator play(string _place, Action<bool> _callback) {
		yield return new WaitForSecondsRealtime(1f);
		bool _online = isVideoAdsAvailable(_place);
		Debug.Log("[Ads] video \"" + _place + "\" " + (_online ? "ended" : "failed: offline"));
		if (_callback != null)
			_callback(_online);
	}
}
