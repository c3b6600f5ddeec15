/*
 * Plays the main menu's settings popups through typed lines: the sound and music toggles, the
 * more-games page, credits, Facebook sign-in and share, the language switch and the Google Play
 * popup. Pop finds a live popup by its prefab name plus "(Clone)", the name Unity gives an
 * instantiated copy, and returns null when none is active. Some tests write an account file into
 * the folder passed to GameRun.Start's callback before the game starts, so that a sign-in has an
 * account to use. Popups are fetched again after they are reopened, because closing destroys the
 * old instance.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

// Settings, language switch and the Google Play popup, from the main menu of a running program.
public class SettingsTests
{
	static T Pop<T>(string name) where T : Component {
		GameObject _obj = GameHost.FindActive(name + "(Clone)");
		return _obj == null ? null : _obj.GetComponent<T>();
	}

	[Fact]
	public void Settings_toggles_sound_and_music_shows_more_games_closes_and_opens_the_credits() {
		GameRun.Start();
		GameRun.Do("tap Settings");
		PopupSettings _pop = Pop<PopupSettings>("SETTINGS");
		Assert.Equal("ON", Text(_pop, "Main/Music/State"));
		Assert.Equal("ON", Text(_pop, "Main/Sound/State"));
		Assert.Equal("2,000", Text(_pop, "Main/FbLogin/Login/Bonus/Gold"));
		// While no Facebook account is signed in, the logout part is hidden.
		Assert.False(_pop.m_fbLogoutPart.activeSelf);

		// Music switches only the background music; the sound-effects flag stays on.
		GameRun.Do("tap Music");
		Assert.False(AudioManager.Instance.m_bgmOnOff);
		Assert.Equal("OFF", Text(_pop, "Main/Music/State"));
		Assert.Equal("ui_toggle_off", Sprite(_pop, "Main/Music"));
		Assert.True(AudioManager.Instance.m_sfxOnOff);
		// Done destroys the popup and Settings opens a new one, so _pop is fetched again. The new
		// popup shows the stored OFF states.
		GameRun.Do("tap Sound", "tap Done", "tap Settings");
		_pop = Pop<PopupSettings>("SETTINGS");
		Assert.Equal("OFF", Text(_pop, "Main/Music/State"));
		Assert.Equal("OFF", Text(_pop, "Main/Sound/State"));
		GameRun.Do("tap Music", "tap Sound");
		Assert.True(AudioManager.Instance.m_bgmOnOff && AudioManager.Instance.m_sfxOnOff);
		Assert.Equal("ON", Text(_pop, "Main/Sound/State"));

		// Back waits while the blocking layer is up (a sign-in or the more-games page).
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
		// Escape is ignored while the layer is up, so the popup survives.
		GameRun.Do("key escape");
		Assert.True(_pop != null);
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		// The more-games page opens and closes within one typed line, and the blocking layer is
		// down afterwards.
		string _page = Printed("tap MoreGames");
		Assert.Contains("[Ads] more-games page shows", _page);
		Assert.Contains("[Ads] more-games page closed", _page);
		Assert.False(GameSystem.Instance.isUIBlockingLayerOn);
		GameRun.Do("tap Done");
		Assert.True(_pop == null);

		// Escape closes settings the same way Done does.
		GameRun.Do("tap Settings", "key escape");
		Assert.Null(Pop<PopupSettings>("SETTINGS"));
		// Credit moves to the Credit scene within three seconds, and no popup survives the scene
		// change.
		GameRun.Do("tap Settings", "tap Credit", "wait 3");
		Assert.Equal("Credit", SceneManager.GetActiveScene().name);
		Assert.False(PopupSystem.Instance.HasPopStack());
	}

	[Fact]
	public void Share_asks_for_the_facebook_sign_in_first_and_needs_the_network() {
		GameRun.Start();
		// The network is checked again when the app comes back.
		GameRun.Do("tap Settings", "offline", "pause", "resume");
		Assert.Contains("No internet", Printed("tap Share"));
		GameRun.Do("online", "pause", "resume");
		// Back online but with no stored Facebook account, the sign-in is cancelled and Share goes
		// no further; the blocking layer is dropped again.
		Assert.Contains("[Facebook] sign-in cancelled", Printed("tap Share"));
		Assert.False(GameSystem.Instance.isUIBlockingLayerOn);
		Assert.False(FBAgent.Instance.isFBLogined);
	}

	[Fact]
	public void Share_invites_the_friends_once_signed_in() {
		// The seeded facebook.json gives the sign-in an account, so Login succeeds after two
		// seconds.
		GameRun.Start(d => File.WriteAllText(Path.Combine(d, "facebook.json"), "{\"id\":\"fb1\",\"name\":\"Ann\"}"));
		GameRun.Do("tap Settings", "tap Login", "wait 2");
		Assert.True(FBAgent.Instance.isFBLogined);
		Assert.Contains("[Facebook] app request to friends: Join me - Come hunt fish with me!", Printed("tap Share"));
		// Logout shows the login part again in the open settings popup.
		GameRun.Do("tap Logout");
		Assert.False(FBAgent.Instance.isFBLogined);
		Assert.True(Pop<PopupSettings>("SETTINGS").m_fbLoginPart.activeSelf);
	}

	[Fact]
	public void Another_language_restarts_at_the_splash_loader_with_its_strings_and_assets() {
		GameRun.Start();
		GameRun.Do("tap Settings", "tap Languages");
		PopupSwitchLanguages _pop = Pop<PopupSwitchLanguages>("LANGUAGES");
		// The first flag starts with its collider off; tapping DE moves the highlight to the
		// second flag's x position.
		Assert.False(_pop.m_flags[0].m_collider.enabled);
		GameRun.Do("tap DE");
		Assert.Equal(_pop.m_flags[1].m_transform.position.x, _pop.m_highlight.position.x);
		// Frame by frame: the splash loader goes on to the main menu within the second a typed line runs.
		GameHost.FindActive("Apply").GetComponent<tk2dUIItem>().SimulateClick();
		for(int i = 0; i < 60 && SceneManager.GetActiveScene().name != "SplashScreenLoading"; i++) {
			Engine.Step();
		}
		Assert.Equal("SplashScreenLoading", SceneManager.GetActiveScene().name);
		Assert.False(PopupSystem.Instance.HasPopStack());
		Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
		// The DE sprite collection and font are selected by their base names with a "_DE" suffix.
		Assert.Equal("UISprites_DE", MultiLanguageSetting.Instance.getSpriteCollectionData("UISprites").spriteCollectionName);
		Assert.Equal("TextFont_DE", MultiLanguageSetting.Instance.getFontData("TextFont").name);

		GameRun.Do("wait 5");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		string _screen = GameRun.Do("tap Settings", "screen");
		// The reopened settings popup shows DE strings, such as "AN" for the music state.
		Assert.Contains("Main/Music/State \"AN\"", _screen);
		// The chosen language is still in place after a restart.
		GameRun.Restart();
		Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
	}

	[Fact]
	public void Apply_with_the_same_language_only_closes() {
		GameRun.Start();
		// After DE and then EN, the picked language equals the current one, so Apply only closes
		// the popup and no restart follows.
		GameRun.Do("tap Settings", "tap Languages", "tap DE", "tap EN", "tap Apply");
		Assert.Null(Pop<PopupSwitchLanguages>("LANGUAGES"));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
	}

	[Fact]
	public void Google_play_signs_in_shows_achievements_and_leaderboards_and_signs_out() {
		// An account signed in on this device before: its data is already the local one.
		GameRun.Start(d => File.WriteAllText(Path.Combine(d, "gameservice.json"), "{\"account\":\"player-1\",\"signedIn\":false}"));
		// Before sign-in, the Achievements and Leaderboards buttons show nothing.
		GameRun.Do("tap GooglePlay");
		PopupGooglePlay _pop = Pop<PopupGooglePlay>("GOOGLE_PLAY");
		Assert.Equal("Sign in", Text(_pop, "Main/SignInOut/Text"));
		Assert.DoesNotContain("[GameService] shows", Printed("tap Achievements", "tap Leaderboards"));

		// The sign-in uses the account from the seeded file.
		Assert.Contains("[GameService] signed in as player-1", Printed("tap SignInOut"));
		Assert.Equal("Sign out", Text(_pop, "Main/SignInOut/Text"));
		Assert.Equal(Color.white, _pop.transform.Find("Main/Achievements").GetComponent<tk2dBaseSprite>().color);
		string _shown = Printed("tap Achievements", "tap Leaderboards");
		Assert.Contains("[GameService] shows the achievements", _shown);
		Assert.Contains("[GameService] shows the leaderboard", _shown);

		Assert.Contains("[GameService] signed out", Printed("tap SignInOut"));
		// After sign-out, the leaderboard button's collider is disabled again.
		Assert.False(GameAgent.Instance.isLogined());
		Assert.Equal("Sign in", Text(_pop, "Main/SignInOut/Text"));
		Assert.False(_pop.m_leaderboardBtnCollider.enabled);
		GameRun.Do("tap Close");
		Assert.True(_pop == null);
	}

	[Fact]
	public void Settings_leaderboard_signs_in_first_then_shows_it() {
		GameRun.Start(d => File.WriteAllText(Path.Combine(d, "gameservice.json"), "{\"account\":\"player-1\",\"signedIn\":false}"));
		// In one typed line, Leaderboard in settings signs in first and then shows the board, and
		// the blocking layer is dropped afterwards.
		string _out = Printed("tap Settings", "tap Leaderboard");
		Assert.Contains("[GameService] signed in as player-1", _out);
		Assert.Contains("[GameService] shows the leaderboard", _out);
		Assert.False(GameSystem.Instance.isUIBlockingLayerOn);
		// Once signed in, Achievement shows the achievements directly.
		Assert.Contains("[GameService] shows the achievements", Printed("tap Achievement"));
	}
}
