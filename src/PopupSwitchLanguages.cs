/*
 * Language picker popup. ReadyThePop marks the flag matching the current language as the selection
 * (disabled and highlighted) and subscribes each flag to onFlagClicked. A click moves the
 * selection, and Apply either starts GameSystem's language reset or, when the choice is unchanged,
 * just closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupSwitchLanguages : PopupBase{
	public Transform m_highlight;
	public List<LangFlag> m_flags;
	
	public tk2dUIDimItemAuto m_applyDimButton;
	public BoxCollider m_applyCollider;
	
	protected int m_selectedIndex;
	
	override public void ReadyThePop()
	{
		base.ReadyThePop();
		for(int i = 0; i < m_flags.Count; i++)
		{
			if(m_flags[i].m_code == Language.CurrentLanguage())
			{
				m_flags[i].setButtonAvailable(false);
				// The highlight sits 0.1 further along negative z than the flag it marks.
				m_highlight.position = m_flags[i].m_transform.position + new Vector3(0f, 0f, -0.1f);
				m_selectedIndex = i;
			}
			else
			{
				m_flags[i].setButtonAvailable(true);
			}
			m_flags[i].m_onFlagClicked += onFlagClicked;
		}
	}
	
	private void onFlagClicked(LanguageCode code)
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		int index = m_flags.FindIndex(ni => ni.m_code == code);
		// Ignores codes not in the list and clicks on the flag that is already selected.
		if(index == -1 || m_selectedIndex == index)
			return;
		// change highlight
		m_flags[m_selectedIndex].setButtonAvailable(true);
		m_selectedIndex = index;
		
		m_highlight.transform.position = m_flags[m_selectedIndex].m_transform.position + new Vector3(0f, 0f, -0.1f);
		m_flags[m_selectedIndex].setButtonAvailable(false);
		
	}
	
	private void onApplyButtonClicked()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Without a different flag chosen, m_selectedIndex still points at the current language,
		// so Apply only closes.
		if(m_flags[m_selectedIndex].m_code != Language.CurrentLanguage())
		{
			Debug.Log("Changing Language ");
			GameSystem.Instance.StartCoroutine(GameSystem.Instance.resetLanguage(m_flags[m_selectedIndex].m_code));
		}
		else
			CloseThePop();
	}
}
