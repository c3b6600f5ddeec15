// Stand-in for the tk2d UI system: tappable items, the input switch, scroll areas, camera extents and anchors.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action<tk2dUIItem> OnClickUIItem;

	// A tap: ignored while the item is disabled, inactive, its collider is off or UI input is off.
	public bool SimulateClick() {
		Collider c = GetComponent<Collider>();
		if (!enabled || !gameObject.activeInHierarchy || (c != null && !c.enabled) || !tk2dUIManager.InputOn) {
			return false;
		}
		if (OnClickUIItem != null) {
			OnClickUIItem(this);
		}
		if (!string.IsNullOrEmpty(SendMessageOnClickMethodName)) {
			GameObject target = sendMessageTarget != null ? sendMessageTarget : gameObject;
			target.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}
}

public class tk2dUIManager : MonoBehaviour {
	static tk2dUIManager s_instance;
	public bool InputEnabled = true;

	public static tk2dUIManager Instance {
		get {
			if (Live() == null) {
				s_instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			}
			return s_instance;
		}
	}

	internal static bool InputOn {
		get { return Live() == null || s_instance.InputEnabled; }
	}

	static tk2dUIManager Live() {
		if (s_instance == null) {
			s_instance = FindObjectOfType<tk2dUIManager>();
		}
		return s_instance;
	}
}

public class tk2dUIScrollbar : MonoBehaviour {
	public float scrollBarLength;
	public float thumbLength;
}

public class tk2dUIScrollableArea : MonoBehaviour {
	public float Value;
	public float ContentLength;
	public float VisibleAreaLength;
	public tk2dUIScrollbar scrollBar;
}

// The visible world rectangle: 2 * orthographicSize high, as wide as the screen's aspect allows.
public class tk2dCamera : MonoBehaviour {
	public float orthographicSize = 7.5f;

	public Rect ScreenExtents {
		get {
			float h = orthographicSize * 2f, w = h * Screen.width / Mathf.Max(1, Screen.height);
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour {
	public Vector2 AnchorOffsetPixels;
}
