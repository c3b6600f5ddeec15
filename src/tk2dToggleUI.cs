using UnityEngine;

/// <summary>
/// The parts of a toggle that are shown only in one state: m_onObjects while ON, m_offObjects while OFF.
/// </summary>
public class tk2dToggleUI : MonoBehaviour
{
	public GameObject[] m_onObjects;
	public GameObject[] m_offObjects;

	public void ChangeButtonStateTo(tk2dToggleButton.ButtonState _state) {
		foreach(GameObject _go in m_onObjects) {
			_go.SetActive(_state == tk2dToggleButton.ButtonState.ON);
		}
		foreach(GameObject _go in m_offObjects) {
			_go.SetActive(_state == tk2dToggleButton.ButtonState.OFF);
		}
	}
}
