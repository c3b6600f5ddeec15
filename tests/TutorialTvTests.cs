/*
 * Runs the tutorial TV popup on engine time and checks its staged animation. The sea mine slides
 * down, the bullets appear and the story types out with its loop sound. A first Close tap plays
 * the item consume with the eel, and a second Close shuts the popup. The second test makes the
 * story three lines tall, so typing outlasts the mine's hit.
 */
using UnityEngine;
using Xunit;

public class TutorialTvTests
{
	[Fact]
	public void Tutorial_tv_slides_mine_fires_consumes_types_and_closes_once_eel_is_done() {
		GameRun.Start();
		AudioManager _audio = MonoSingleton<AudioManager>.Instance;
		PopupTVUI _tv = (PopupTVUI)PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.TUTORIAL_TV);
		string _story = Language.Get("TUTORIAL_TV_MSG", "in_game");
		Transform _mine = _tv.m_seaMineTransform;
		// The mine starts at y 2 and reaches 0 within the first second, before the story starts.
		Assert.Equal(2f, _mine.localPosition.y, 3);
		Engine.Run(1f);
		Assert.Equal(0f, _mine.localPosition.y, 1);
		Assert.False(_tv.m_eagleWingBulletParentTransform.gameObject.activeSelf);
		Assert.Equal("", _tv.m_storyText.text);

		// By 1.6 s the bullets are on.
		Engine.Run(0.6f);
		Assert.True(_tv.m_eagleWingBulletParentTransform.gameObject.activeSelf);

		// At 2 s the story is partly typed, the bubble shows and the text loop sound plays.
		Engine.Run(0.4f);
		string _typing = _tv.m_storyText.text;
		Assert.True(_typing.Length > 0 && _typing.Length < _story.Length, _typing);
		Assert.True(_tv.m_bubbleAnimator.activeSelf);
		Assert.Contains(LoopAudio.SFX_LOOP_TEXT, _audio.m_loopSounds);

		// By 2.5 s the text is complete and its loop has stopped. The first Close then moves the
		// scene on instead of closing the popup.
		Engine.Run(0.5f);
		Assert.Equal(_story, _tv.m_storyText.text);
		Assert.DoesNotContain(LoopAudio.SFX_LOOP_TEXT, _audio.m_loopSounds);
		Assert.Contains("TUTORIAL_TV(Clone)", GameRun.Do("tap Close", "screen"));
		Assert.Equal("CoralBayItemConsume", _tv.m_powerItemAnimator.clipName);
		// The mine moves on to y −4, the eel shows, the item hides and the electric loop plays.
		Assert.Equal(-4f, _mine.localPosition.y, 2);
		Assert.True(_tv.m_eelSprite.gameObject.activeSelf);
		Assert.False(_tv.m_powerItemAnimator.gameObject.activeSelf);
		Assert.Contains(LoopAudio.SFX_LOOP_ITEM_ELEC, _audio.m_loopSounds);

		// The second Close shuts the popup and stops the electric loop.
		Assert.DoesNotContain("TUTORIAL_TV(Clone)", GameRun.Do("tap Close", "screen"));
		Assert.DoesNotContain(LoopAudio.SFX_LOOP_ITEM_ELEC, _audio.m_loopSounds);
	}

	[Fact]
	public void A_story_taller_than_the_fall_types_on_after_the_mine_hits() {
		GameRun.Start();
		AudioManager _audio = MonoSingleton<AudioManager>.Instance;
		PopupTVUI _tv = (PopupTVUI)PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.TUTORIAL_TV);
		string _story = Language.Get("TUTORIAL_TV_MSG", "in_game");
		// Three lines high: typing runs from 1.75 s to 3.25 s, and the mine hits the item at 3 s.
		_tv.m_storyText.scale = new Vector3(1f, 3f, 1f);
		// The popup is readied and opened again so that it runs with the new scale.
		_tv.ReadyThePop();
		_tv.OpenThePop();
		// At 3.1 s the item is already consumed while typing goes on; by 4.1 s the typing is done
		// and its loop has stopped.
		Engine.Run(3.1f);
		Assert.Equal("CoralBayItemConsume", _tv.m_powerItemAnimator.clipName);
		Assert.NotEqual(_story, _tv.m_storyText.text);
		Engine.Run(1f);
		Assert.Equal(_story, _tv.m_storyText.text);
		Assert.DoesNotContain(LoopAudio.SFX_LOOP_TEXT, _audio.m_loopSounds);
		Assert.Equal(-4f, _tv.m_seaMineTransform.localPosition.y, 2);
	}
}
