using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound switches (kept in PlayerPrefs) and what would be playing. There is no sound
/// output: the state is kept in the public fields so it can be observed.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	const string BGM_KEY = "AUDIO_BGM";
	const string SFX_KEY = "AUDIO_SFX";

	public bool m_isAudioManagerReady;
	public bool m_bgmOnOff;
	public bool m_sfxOnOff;

	public Music m_currentBGM;
	public bool m_isBGMPlaying;
	public Audio m_lastSoundEffect;
	public List<LoopAudio> m_loopSounds;
	public bool m_isLoopPaused;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		base.init();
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
		m_currentBGM = _music;
		m_isBGMPlaying = m_bgmOnOff;
	}

	public void PlayBGM(bool _fade, float _time)
	{
		m_isBGMPlaying = m_bgmOnOff;
	}

	public void StopBGM(bool _fade, float _time = 0f)
	{
		m_isBGMPlaying = false;
	}

	public void ToggleBGM()
	{
		m_bgmOnOff = !m_bgmOnOff;
		PlayerPrefs.SetInt(BGM_KEY, m_bgmOnOff ? 1 : 0);
		PlayerPrefs.Save();
		m_isBGMPlaying = m_bgmOnOff;
	}

	/// <summary>
	/// Switching sound back on also resumes the looping sounds.
	/// </summary>
	public void ToggleSFX()
	{
		m_sfxOnOff = !m_sfxOnOff;
		PlayerPrefs.SetInt(SFX_KEY, m_sfxOnOff ? 1 : 0);
		PlayerPrefs.Save();
		m_isLoopPaused = false;
	}

	public void PlaySoundEffect(Audio _audio)
	{
		if (m_sfxOnOff) {
			m_lastSoundEffect = _audio;
		}
	}

	public void PlayLoopSound(LoopAudio _audio)
	{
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
		m_isLoopPaused = false;
	}

	/// <summary>
	/// Pauses the looping sounds (game paused); ResumeAllLoopSound goes on with them.
	/// </summary>
	public void TemporaryStopAllLoopSound()
	{
		m_isLoopPaused = true;
	}

	public void ResumeAllLoopSound()
	{
		m_isLoopPaused = false;
	}
}
