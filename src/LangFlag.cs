using UnityEngine;

/// <summary>
/// A language flag in the language popup. A tap on m_button raises m_onFlagClicked with m_code.
/// </summary>
public class LangFlag : MonoBehaviour
{
	public LanguageCode m_code;
	public tk2dUIItem m_button;
	public Collider m_collider;
	public System.Action<LanguageCode> m_onFlagClicked;

	public Transform m_transform {
		get { return transform; }
	}

	void Awake() {
		m_button.OnClickUIItem += onClicked;
	}

	/// <summary>
	/// An unavailable flag (the chosen one) takes no taps.
	/// </summary>
	public void setButtonAvailable(bool _available) {
		m_collider.enabled = _available;
	}

	private void onClicked(tk2dUIItem _item) {
		m_onFlagClicked(m_code);
	}
}
