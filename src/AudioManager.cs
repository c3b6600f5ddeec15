/*
 * Holds the music and effect switches and a list of running loop sounds. The switches are read
 * from PlayerPrefs in init, on when no value is stored, and each toggle writes its switch back and
 * saves at once. The music and effect play, stop, pause and resume calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound switches (kept in PlayerPrefs). There is no sound output.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	const string BGM_KEY = "AUDIO_BGM";
	const string SFX_KEY = "AUDIO_SFX";

	public bool m_isAudioManagerReady;
	public bool m_bgmOnOff;
	public bool m_sfxOnOff;

	public List<LoopAudio> m_loopSounds;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		base.init();
		// Reset to false here; only startLoadData sets it true.
		m_isAudioManagerReady = false;
		m_bgmOnOff = PlayerPrefs.GetInt(BGM_KEY, 1) == 1;
		m_sfxOnOff = PlayerPrefs.GetInt(SFX_KEY, 1) == 1;
		m_loopSounds = new List<LoopAudio>();
	}

	/// <summary>
	/// Nothing to load without sound; ready at once.
	/// </summary>
	public void startLoadData()
	{
		m_isAudioManagerReady = true;
	}

	public void setBGMDirectly(Music _music)
	{
	}

	public void PlayBGM(bool _fade, float _time)
	{
	}

	public void StopBGM(bool _fade, float _time = 0f)
	{
	}

	public void ToggleBGM()
	{
		m_bgmOnOff = !m_bgmOnOff;
		PlayerPrefs.SetInt(BGM_KEY, m_bgmOnOff ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void ToggleSFX()
	{
		m_sfxOnOff = !m_sfxOnOff;
		PlayerPrefs.SetInt(SFX_KEY, m_sfxOnOff ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void PlaySoundEffect(Audio _audio)
	{
	}

	public void PlayLoopSound(LoopAudio _audio)
	{
		// The Contains check keeps each loop sound in the list at most once, so a single
		// StopLoopSound removes it fully.
		if (!m_loopSounds.Contains(_audio)) {
			m_loopSounds.Add(_audio);
		}
	}

	public void StopLoopSound(LoopAudio _audio)
	{
		m_loopSounds.Remove(_audio);
	}

	public void StopAllLoopSound()
	{
		m_loopSounds.Clear();
	}

	public void TemporaryStopAllLoopSound()
	{
	}

	public void ResumeAllLoopSound()
	{
	}
}
