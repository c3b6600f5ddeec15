// Stand-in for the cross-promotion plug-in: interstitials and the more-games page show for a second, then close;
// with no network neither is available.
using System;
using System.Collections;
using UnityEngine;

namespace Evmevan.APCP
{
	public class APCPAgent : MonoBehaviour
	{
		private static APCPAgent m_instance;

		public static APCPAgent Instance {
			get {
				createInstanceIfNeeded();
				return m_instance;
			}
		}

		public static void createInstanceIfNeeded() {
			if (m_instance == null) {
				GameObject _obj = new GameObject("APCPAgent");
				DontDestroyOnLoad(_obj);
				m_instance = _obj.AddComponent<APCPAgent>();
			}
		}

		public void initClient(Action _onReady) {
			if (_onReady != null)
				_onReady();
		}

		public bool isInterstitialReady(string _place) {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void showInterstitial(string _place) {
			StartCoroutine(show("interstitial \"" + _place + "\"", null));
		}

		public bool showMoreGame(Action _onClosed) {
			if (Application.internetReachability == NetworkReachability.NotReachable)
				return false;
			StartCoroutine(show("more-games page", _onClosed));
			return true;
		}

		private IEnumerator show(string _what, Action _onClosed) {
			Debug.Log("[Ads] " + _what + " shows");
			yield return new WaitForSecondsRealtime(1f);
			Debug.Log("[Ads] " + _what + " closed");
			if (_onClosed != null)
				_onClosed();
		}
	}
}
