using UnityEngine;

/// <summary>
/// A two-state button: its sprite shows m_onSprite or m_offSprite.
/// </summary>
public class tk2dToggleButton : MonoBehaviour
{
	public enum ButtonState { ON, OFF }

	public tk2dBaseSprite m_sprite;
	public string m_onSprite;
	public string m_offSprite;
	public ButtonState m_state;

	public void ChangeButtonStateTo(ButtonState _state) {
		m_state = _state;
		m_sprite.SetSprite(_state == ButtonState.ON ? m_onSprite : m_offSprite);
	}
}
