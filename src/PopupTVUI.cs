/*
 * Tutorial TV popup that plays a scripted scene frame by frame: a sea mine descends, eagle-wing
 * bullets appear halfway through, and when the mine reaches the item an electric eel appears,
 * while the tutorial story is typed out with a looping sound. ReadyThePop derives the timing rates
 * from the mine's start height and m_seaMineTime and installs updateOverTime as the delegate
 * Update calls. CloseThePop does nothing until PlayElectricEel clears m_isAnimateTV.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class PopupTVUI : PopupBase{
	public tk2dTextMesh m_storyText;
	
	public Collider m_collider;
	
	public Transform m_seaMineTransform;
	public Transform m_eagleWingBulletParentTransform;
	public Transform[] m_eagleWingBulletsTransform;
	public tk2dSpriteAnimator m_powerItemAnimator;	
	public tk2dSprite m_eelSprite;
	public GameObject m_bubbleAnimator;
	
	public float m_seaMineTime;
	protected float m_storyTextTime;
	protected float m_storyStartTime;
	
	public float m_seaMineTravelToY;
	public float m_seaMineCollideItemY;
	
	protected string m_storyStr;
	protected Vector3 m_seaMineOriLocalPosition;
	
	protected bool m_isAnimateTV;
	protected bool m_isAnimateText;
	protected bool m_isMineCollided;
	
	protected float m_nowTime;
	protected float m_eachCharTime;
	protected float m_eachYTime;
	
	protected GlobalDefination.onVoidFunction m_update;
	
	override public void ReadyThePop()
	{
		base.ReadyThePop();
		m_seaMineOriLocalPosition = m_seaMineTransform.localPosition;
		m_isAnimateTV = true;
		m_isAnimateText = false;
		m_storyText.text = string.Empty;
		m_storyStr = Language.Get("TUTORIAL_TV_MSG", "in_game");
		
		Bounds storyTextBounds = m_storyText.GetEstimatedMeshBoundsForString(m_storyStr);
		
		// Descent speed in local units per second. For example, start y 5, collide y 2 and
		// m_seaMineTime 3 give 1 unit per second.
		m_eachYTime = (m_seaMineOriLocalPosition.y - m_seaMineCollideItemY) / m_seaMineTime;
		// Typing lasts as long as the mine takes to descend the text's estimated height. For
		// example, text 2 units tall at 1 unit per second types for 2 s.
		m_storyTextTime = storyTextBounds.size.y / m_eachYTime;
		// The text starts once the mine could have descended 3.5 units, which is 3.5 s at 1 unit
		// per second.
		m_storyStartTime = 3.5f / m_eachYTime;
		
		
		// This is characters per second: a 40-character story typed over 2 s gives 20.
		m_eachCharTime = m_storyStr.Length / m_storyTextTime;
		m_eelSprite.scale = new Vector3(1.05f, 0.95f, 1f);
		
		// Update does nothing until this delegate is set.
		m_update = updateOverTime;
		
	}
	
	override protected void OnAppearingDone()
	{
		base.OnAppearingDone();
	}
	
	override public void CloseThePop()
	{
		// Closing is refused until PlayElectricEel finishes. After that the loops stop, a 0.3 s
		// shrink of the eel starts, and the base close runs.
		if(!m_isAnimateTV)
		{
			// stop electric eel effect
			MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);
			MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_TEXT);
			if(HOTween.IsTweening(m_eelSprite))
				HOTween.Kill(m_eelSprite);
			HOTween.To(m_eelSprite, 0.3f, new TweenParms().Prop("scale", Vector3.zero));
			base.CloseThePop();
		}
	}
	
	
	private IEnumerator PlayElectricEel()
	{
		// collide
		m_seaMineOriLocalPosition.y -= m_seaMineTravelToY;
		HOTween.To(m_seaMineTransform, 0.6f, new TweenParms().Prop("localPosition", m_seaMineOriLocalPosition).Ease(EaseType.Linear));
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_PICKUP_ELEC_ITEM);
		m_powerItemAnimator.Play("CoralBayItemConsume");
		// play the animation full!
		yield return new WaitForSeconds(0.1f);
		m_eelSprite.gameObject.SetActive(true);
		HOTween.From(m_eelSprite, 0.3f, new TweenParms().Prop("scale", Vector3.zero));
		// play the sound
		yield return new WaitForSeconds(0.3f);
		MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_ITEM_ELEC);
		
		// Loops forever in yoyo between this scale and the 1.05/0.95 scale set in ReadyThePop.
		HOTween.To(m_eelSprite, 0.8f, new TweenParms().Prop("scale", 
			new Vector3(0.95f, 1.05f, 1f)).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.YoyoInverse));
		m_powerItemAnimator.gameObject.SetActive(false);
		// Allows CloseThePop to close the popup from now on.
		m_isAnimateTV = false;
	}
	
	private void updateOverTime()
	{
		m_nowTime += Time.smoothDeltaTime;
		// Movement and its triggers run only while the mine's local y is below m_seaMineTravelToY,
		// until the mine reaches the item.
		if(!m_isMineCollided && m_seaMineTransform.localPosition.y < m_seaMineTravelToY)
		{
			// Position is computed from total elapsed time, not accumulated. For example, at 1
			// unit per second after 1.5 s the mine is 1.5 below its start.
			m_seaMineTransform.localPosition = m_seaMineOriLocalPosition + Vector3.down * m_nowTime * m_eachYTime;
			
			// Fires once, after half of m_seaMineTime; the active check stops it repeating.
			if(m_nowTime * 2 > m_seaMineTime && !m_eagleWingBulletParentTransform.gameObject.activeSelf)
			{
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_WEAPON_WING);
				m_eagleWingBulletParentTransform.gameObject.SetActive(true);
				// tween bullets
				
				for(int i = 0; i < m_eagleWingBulletsTransform.Length; i++)
				{
					// Each bullet flies in from its parent's origin to its placed position over
					// 0.3 s.
					HOTween.From(m_eagleWingBulletsTransform[i], 0.3f, "localPosition", Vector3.zero);
				}
			}
			
			if(m_seaMineTransform.localPosition.y <= m_seaMineCollideItemY && !m_eelSprite.gameObject.activeSelf)
			{
				// Stops the descent, so the eel coroutine starts only once; the story keeps typing.
				m_isMineCollided = true;
				StartCoroutine(PlayElectricEel());
			}
		}
		
		if(m_nowTime > m_storyStartTime)
		{
			if(m_nowTime < m_storyTextTime + m_storyStartTime)
			{
				if(!m_isAnimateText)
				{
					MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_TEXT);
					m_bubbleAnimator.SetActive(true);
					m_isAnimateText = true;
				}
				// Shows the first (elapsed time since start × rate) characters; for example, 0.5 s
				// at 20 per second shows 10. The time bound above keeps the count below the string
				// length.
				m_storyText.text = m_storyStr.Substring(0, (int)((m_nowTime - m_storyStartTime) * m_eachCharTime));
			}
			else
			{
				// Once typing ends this branch runs every frame, setting the full text and
				// stopping the loop sound each time.
				m_storyText.text = m_storyStr;
				MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_TEXT);
				m_isAnimateText = false;
			}
		}
		
		
	}
	
	void Update()
	{
		if(m_update != null)
			m_update();
	}
}
