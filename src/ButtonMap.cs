using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of zone buttons in a collection tab. Button i shows m_targets[i] and hides the others;
/// m_toggles[i] shows which one is chosen.
/// </summary>
public class ButtonMap : MonoBehaviour
{
	public List<tk2dUIItem> m_buttons;
	public tk2dToggleButton[] m_toggles;
	public GameObject[] m_targets;

	// -1: nothing chosen yet. The tab may call SimulateClickOnIndex before this object is active.
	private int m_prevClick = -1;

	public int PrevClick {
		get { return m_prevClick; }
	}

	void Awake() {
		foreach(tk2dUIItem _btn in m_buttons) {
			_btn.OnClickUIItem += onButtonClicked;
		}
	}

	public void StartGame() {
		SimulateClickOnIndex(0, false);
	}

	public void SimulateClickOnIndex(int _index, bool _withSound) {
		if(_index == m_prevClick) {
			return;
		}
		if(m_prevClick != -1) {
			m_targets[m_prevClick].SetActive(false);
			m_toggles[m_prevClick].ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
		}
		m_targets[_index].SetActive(true);
		m_toggles[_index].ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
		m_prevClick = _index;
		if(_withSound) {
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		}
	}

	private void onButtonClicked(tk2dUIItem _btn) {
		SimulateClickOnIndex(m_buttons.IndexOf(_btn), true);
	}
}
