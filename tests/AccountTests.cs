/*
 * Drives the running game through GameRun and Engine with xUnit. Setup callbacks given to
 * GameRun.Start write Facebook, game-service and Parse store data into the data folder first. The
 * tests then check the save kept in PlayerPrefs under MFSD, the server's user rows and the dialogs
 * that follow. A save is a JSON map of strings: PLD holds the level and PSD holds player JSON with
 * PlayerGoldBank. The Parse account tests record each callback's code and error in instance
 * fields, which AssertAnswer checks after half a second of engine time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using EvmeVanLitJson;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Accounts, server config and cloud save through the running program.
public class AccountTests
{
	/// <summary>
	/// A Facebook profile written to facebook.json: user id 100, named Me, with one friend whose id
	/// is 200.
	/// </summary>
	const string FB = "{\"id\":\"100\",\"name\":\"Me\",\"friends\":[{\"id\":\"200\",\"name\":\"A\"}]}";
	/// <summary>
	/// Static, so it is shared by every test in this class; it stays null until FirstSave has run
	/// once.
	/// </summary>
	static string s_firstSave;

	/// <summary>
	/// Used as a GameRun.Start setup callback, so dir is the folder the game reads facebook.json
	/// from.
	/// </summary>
	static void WithFacebook(string dir) {
		File.WriteAllText(Path.Combine(dir, "facebook.json"), FB);
	}

	// The save a first start writes.
	static string FirstSave() {
		// Only the first call starts a game and saves; later calls reuse the stored string without
		// starting anything.
		if(s_firstSave == null) {
			GameRun.Start();
			GameSystem.Instance.GameSave.SaveGame();
			s_firstSave = PlayerPrefs.GetString("MFSD");
		}
		return s_firstSave;
	}

	static string Edited(string save, int level, int gold) {
		// PLD is replaced whole, but PSD is JSON text inside a string, so the gold is swapped with
		// a regex. For level 7 and gold 9999, "PlayerGoldBank":2000 becomes "PlayerGoldBank":9999.
		// If PSD has no such key, it is left unchanged.
		Dictionary<string, string> _data = JsonMapper.ToObject<Dictionary<string, string>>(save);
		_data["PLD"] = level.ToString();
		_data["PSD"] = Regex.Replace(_data["PSD"], "\"PlayerGoldBank\":\\d+", "\"PlayerGoldBank\":" + gold);
		return JsonMapper.ToJson(_data);
	}

	static string Level(string save) {
		return JsonMapper.ToObject<Dictionary<string, string>>(save)["PLD"];
	}

	static int Gold(string save) {
		// Unlike Level, PSD has to be parsed a second time, because the gold sits inside its own
		// JSON.
		return (int)JObject.Parse(JsonMapper.ToObject<Dictionary<string, string>>(save)["PSD"])["PlayerGoldBank"];
	}

	static ParseObject UserRow(string fbId) {
		// Matches on the FB_ID column. FirstOrDefaultAsync gives null when no row matches, and
		// .Result blocks until the query ends.
		return ParseObject.GetQuery("_User").WhereEqualTo("FB_ID", fbId).FirstOrDefaultAsync().Result;
	}

	// A user of that Facebook id with that save on the server, signed out.
	static void SeedUser(string fbId, string save) {
		// Signs in as that Facebook id, stores the save under MFSD and signs out again, so the
		// game starts with no current user.
		ParseUser _user = ParseAuthUtils.LogInFacebookAsync(fbId, "token").Result;
		_user["MFSD"] = save;
		_user.SaveAsync().Wait();
		ParseUser.LogOutAsync().Wait();
	}

	static void AssertProgress(int level, int gold) {
		Assert.Equal(level, GameDataManager.PlayerLevel);
		Assert.Equal(gold, GameDataManager.getGoldBankSaveData());
	}

	static void AnswerReloadAndRestart() {
		// The reload prompt must be open. Answering yes and waiting six seconds must bring the
		// game back to the MainMenu scene.
		Assert.Equal("Progress found", AndroidDevice.OpenDialog.Title);
		GameRun.Do("yes", "wait 6");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Facebook_login_signs_in_pushes_the_save_and_gives_the_bonus_once() {
		GameRun.Start(WithFacebook);
		// Logging in from Settings must record id 100 and create a server row that matches the
		// local save. It must also give a one-time bonus: the popup reads 2,000 and the gold goes
		// from 2000 to 4000.
		GameRun.Do("tap Settings", "tap Login");
		Assert.Equal("100", PFAgent.Instance.FacebookId);
		ParseObject _row = UserRow("100");
		Assert.Equal(PFAgent.Instance.UserId, _row.ObjectId);
		Assert.Equal(PlayerPrefs.GetString("MFSD"), _row["MFSD"]);
		Assert.Equal("2,000", GameHost.FindActive("UNLOCK_IAP_MONEY(Clone)").transform.Find("Main/Text").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(4000, GameDataManager.getGoldBankSaveData());

		// After signing out and back in, no bonus popup appears and the gold stays at 4000, so the
		// bonus comes once per id.
		GameRun.Do("wait 5", "tap Logout", "tap Login");
		Assert.True(FBAgent.Instance.isFBLogined);
		Assert.Null(GameHost.FindActive("UNLOCK_IAP_MONEY(Clone)"));
		Assert.Equal(4000, GameDataManager.getGoldBankSaveData());
	}

	[Fact]
	public void Restart_takes_a_further_remote_save_and_overwrites_a_lesser_one() {
		GameRun.Start(WithFacebook);
		GameRun.Do("tap Settings", "tap Login");
		string _local = PlayerPrefs.GetString("MFSD");
		// The remote copy is raised to level 7 with 9999 gold; being further along, it must win on
		// restart.
		ParseUser.CurrentUser["MFSD"] = Edited(_local, 7, 9999);
		ParseUser.CurrentUser.SaveAsync().Wait();
		GameRun.Restart();
		AssertProgress(7, 9999);

		// Level 2 with 5 gold is behind, so the restart keeps 7 and 9999 and writes the local save
		// back, leaving the server row at level 7.
		ParseUser.CurrentUser["MFSD"] = Edited(_local, 2, 5);
		ParseUser.CurrentUser.SaveAsync().Wait();
		GameRun.Restart();
		AssertProgress(7, 9999);
		Assert.Equal("7", Level((string)UserRow("100")["MFSD"]));
	}

	[Fact]
	public void Signing_in_to_an_account_further_along_reloads_on_yes() {
		GameRun.Start(WithFacebook);
		// The local save is written first, so the edited copy of it is what the server holds for
		// id 100 before sign-in.
		GameSystem.Instance.GameSave.SaveGame();
		SeedUser("100", Edited(PlayerPrefs.GetString("MFSD"), 7, 9999));
		GameRun.Do("tap Settings", "tap Login");
		// Signing in alone changes nothing; progress stays at level 1 with 2000 gold until the
		// prompt is answered.
		AssertProgress(1, 2000);
		AnswerReloadAndRestart();
		AssertProgress(7, 9999);
		Assert.Equal("7", Level(PlayerPrefs.GetString("MFSD")));
	}

	[Fact]
	public void Google_Play_sign_in_adopts_the_cloud_slot_and_saves_go_to_it() {
		string _cloud = Edited(FirstSave(), 6, 7777);
		// Slot 1 of the game-service file holds a save at level 6 with 7777 gold; the start itself
		// must not load it.
		GameRun.Start(d => File.WriteAllText(Path.Combine(d, "gameservice.json"), new JObject { ["slots"] = new JObject { ["1"] = _cloud } }.ToString()));
		AssertProgress(1, 2000);
		GameRun.Do("tap Settings", "tap Leaderboard");
		Assert.True(GameAgent.Instance.isLogined());
		AnswerReloadAndRestart();
		AssertProgress(6, 7777);

		// Saves go to the slot after a start signed in to the game service.
		GameRun.Restart();
		GameSystem.AddToBank(GlobalDefination.MissionRewardType.COIN, 5);
		GameSystem.Instance.GameSave.SaveGame();
		// Half a second of engine time lets the save reach the slot file. The slot must then equal
		// the local save and hold 7777 + 5 = 7782 gold.
		Engine.Run(0.5f);
		string _slot = (string)JObject.Parse(File.ReadAllText(Path.Combine(GameRun.DataDir, "gameservice.json")))["slots"]["1"];
		Assert.Equal(PlayerPrefs.GetString("MFSD"), _slot);
		Assert.Equal(7782, Gold(_slot));
	}

	static void CloudChange(iCloudChangeReason reason, params string[] keyValues) {
		List<iCloudString> _values = new List<iCloudString>();
		// keyValues is read in pairs, key then value; for example, "1" followed by a save gives
		// one changed value under key 1.
		for(int i = 0; i < keyValues.Length; i += 2) {
			_values.Add(new iCloudString { key = keyValues[i], newValue = keyValues[i + 1] });
		}
		iCloudStore.RaiseExternalChange(new iCloudDataChanged { Reason = reason, ChangedValues = _values.ToArray() });
	}

	[Fact]
	public void An_outside_cloud_change_further_along_is_taken_and_reloads_on_yes() {
		GameRun.Start();
		GameSystem.Instance.GameSave.SaveGame();
		// A server change of key 1 to a level 8 save must be written straight into the local MFSD
		// before the prompt; answering yes then loads it.
		CloudChange(iCloudChangeReason.iCloudServerChange, "1", Edited(PlayerPrefs.GetString("MFSD"), 8, 8888));
		Assert.Equal("8", Level(PlayerPrefs.GetString("MFSD")));
		AnswerReloadAndRestart();
		AssertProgress(8, 8888);
	}

	[Fact]
	public void Cloud_change_lesser_is_ignored_account_change_is_taken_and_a_Parse_user_ignores_both() {
		GameRun.Start();
		GameSystem.Instance.GameSave.SaveGame();
		string _local = PlayerPrefs.GetString("MFSD");
		// Level 1 with 5 gold is behind the local save, so a server change leaves the save
		// untouched and opens no dialog.
		CloudChange(iCloudChangeReason.iCloudServerChange, "1", Edited(_local, 1, 5));
		Assert.Equal(_local, PlayerPrefs.GetString("MFSD"));
		Assert.Null(AndroidDevice.OpenDialog);

		// A changed account: its login data and slot are taken without comparing.
		CloudChange(iCloudChangeReason.iCloudAccountChange, "2", "0;r:tok;obj;100", "1", Edited(_local, 1, 5));
		// Key 2 holds login data, which PFAgent stores as is. Key 1's save replaces the local one
		// even though it is lesser, so the gold becomes 5.
		Assert.Equal("0;r:tok;obj;100", PFAgent.Instance.LoginData);
		Assert.Equal(5, Gold(PlayerPrefs.GetString("MFSD")));
		AnswerReloadAndRestart();
		AssertProgress(1, 5);

		// With a Parse user signed in, even an account change of key 1 to level 9 leaves the local
		// save as it was.
		ParseAuthUtils.LogInFacebookAsync("100", "token").Wait();
		_local = PlayerPrefs.GetString("MFSD");
		CloudChange(iCloudChangeReason.iCloudAccountChange, "1", Edited(_local, 9, 1));
		Assert.Equal(_local, PlayerPrefs.GetString("MFSD"));
	}

	static void ConfigRow(int versionCode) {
		ParseObject _row = new ParseObject("MOBFISH_CONFIG");
		_row["OS"] = "Android";
		// The C# literal puts \\n into the JSON, which decodes to a backslash followed by n. The
		// test expects the dialog body to show a real line break in that place.
		_row["Data"] = "{\"VERSION_CODE\":" + versionCode + ",\"VERSION_STR\":\"1.9\",\"VERSION_CONTENT\":{\"EN\":\"New fish\\\\nMore zones\"}}";
		_row.SaveAsync().Wait();
	}

	[Fact]
	public void A_newer_config_version_asks_to_update_no_goes_on_yes_opens_the_store() {
		// 17 is above the build's own version code, which the next test shows to be 16, so the
		// start opens the update dialog titled with VERSION_STR.
		GameRun.Start(d => ConfigRow(17));
		Assert.True(ParseManager.Instance.m_parseConfigLoaded);
		Assert.Equal(17, ParseManager.Instance.Configuration.VERSION_CODE);
		Assert.Equal("Version 1.9", AndroidDevice.OpenDialog.Title);
		Assert.Equal("New fish\nMore zones", AndroidDevice.OpenDialog.Body);
		GameRun.Do("no", "wait 3");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		GameRun.Start(d => ConfigRow(17));
		// The store link is only written to the console, so Console.Out is captured around the yes
		// answer and restored in finally.
		TextWriter _old = Console.Out;
		StringWriter _out = new StringWriter();
		Console.SetOut(_out);
		try {
			GameRun.Do("yes");
		} finally {
			Console.SetOut(_old);
		}
		Assert.Contains("OpenURL market://details?id=", _out.ToString());
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Config_of_this_version_or_no_config_row_goes_on_without_a_dialog() {
		// Code 16 matches the build, so the config loads without a dialog. With no row at all, the
		// version check still finishes but the config counts as not loaded.
		GameRun.Start(d => ConfigRow(16));
		Assert.True(ParseManager.Instance.m_parseConfigLoaded);
		Assert.Null(AndroidDevice.OpenDialog);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		GameRun.Start();
		Assert.True(ParseManager.Instance.m_checkVersionDone);
		Assert.False(ParseManager.Instance.m_parseConfigLoaded);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Holds the last answer OnPF received. AssertAnswer resets m_code to -1 afterwards, so a call
	/// that never answers fails the next check.
	/// </summary>
	PFCode m_code;
	ParseException.ErrorCode m_error;

	void OnPF(PFCode code, ParseException.ErrorCode error, string msg) {
		m_code = code;
		m_error = error;
	}

	/// <summary>
	/// The default error of -1 is compared as is, so a call expected to succeed must leave m_error
	/// at -1.
	/// </summary>
	void AssertAnswer(PFCode code, ParseException.ErrorCode error = (ParseException.ErrorCode)(-1)) {
		Engine.Run(0.5f);
		Assert.Equal(code, m_code);
		Assert.Equal(error, m_error);
		m_code = (PFCode)(-1);
	}

	// A second session of a user, kept while the first is signed out.
	static string SpareSession(string fbId) {
		// The token comes from the first of two sign-ins, and LogOutAsync ends only the second
		// session.
		string _token = ParseAuthUtils.LogInFacebookAsync(fbId, "token").Result.SessionToken;
		ParseAuthUtils.LogInFacebookAsync(fbId, "token").Wait();
		ParseUser.LogOutAsync().Wait();
		return _token;
	}

	[Fact]
	public void Parse_account_calls_answer_success() {
		GameRun.Start();
		PFAgent _pf = PFAgent.Instance;
		// Id 300 is signed out here, so the token login must succeed, and the NOTE value must then
		// reach that user's server row.
		string _token = SpareSession("300");
		_pf.LoginWithSessionToken(_token, OnPF);
		AssertAnswer(PFCode.SUCCESS);
		_pf.SyncCurrentUser(OnPF);
		AssertAnswer(PFCode.SUCCESS);
		_pf.SaveUserData("NOTE", "hello", OnPF);
		AssertAnswer(PFCode.SUCCESS);
		Assert.Equal("hello", _pf.GetUserData("NOTE"));
		Assert.Equal("hello", ParseObject.GetQuery("_User").WhereEqualTo("NOTE", "hello").FirstAsync().Result["NOTE"]);
		_pf.LogoutCurrentUser(OnPF);
		AssertAnswer(PFCode.SUCCESS);
		Assert.False(_pf.IsCurrentUserAvailable);

		// Signing in again lets DeleteCurrentUser remove the row, after which the NOTE query finds
		// nothing.
		ParseAuthUtils.LogInFacebookAsync("300", "token").Wait();
		_pf.DeleteCurrentUser(OnPF);
		AssertAnswer(PFCode.SUCCESS);
		Assert.False(_pf.IsCurrentUserAvailable);
		Assert.Null(ParseObject.GetQuery("_User").WhereEqualTo("NOTE", "hello").FirstOrDefaultAsync().Result);
	}

	[Fact]
	public void Parse_account_calls_answer_no_user_already_in_rejected_token_and_offline() {
		GameRun.Start();
		PFAgent _pf = PFAgent.Instance;
		_pf.SyncCurrentUser(OnPF);
		// With nobody signed in, sync and delete answer USER_NO_LOGIN, a save answers
		// USER_DATA_NOT_AUTHENTICATED, and an unknown token gives Parse's InvalidSessionToken
		// error.
		AssertAnswer(PFCode.USER_NO_LOGIN);
		_pf.DeleteCurrentUser(OnPF);
		AssertAnswer(PFCode.USER_NO_LOGIN);
		_pf.SaveUserData("NOTE", "x", OnPF);
		AssertAnswer(PFCode.USER_DATA_NOT_AUTHENTICATED);
		_pf.LoginWithSessionToken("r:unknown", OnPF);
		AssertAnswer(PFCode.PF_ERRORCODE, ParseException.ErrorCode.InvalidSessionToken);

		ParseAuthUtils.LogInFacebookAsync("300", "token").Wait();
		_pf.LoginWithSessionToken("r:unknown", OnPF);
		AssertAnswer(PFCode.USER_ALREADY_LOGIN);
		// With reachability set to NotReachable, a sync by a signed-in user must answer
		// NO_CONNECTION.
		Engine.Reachability = NetworkReachability.NotReachable;
		_pf.SyncCurrentUser(OnPF);
		AssertAnswer(PFCode.NO_CONNECTION);
	}

	[Fact]
	public void Linking_a_Facebook_id_held_by_another_user_deletes_this_user_and_signs_in_to_that_one() {
		GameRun.Start(d => {
			WithFacebook(d);
			// The store starts with an anonymous user and its session r:anon, and id 100 already
			// has its own user. Linking 100 must therefore delete the anonymous row, leaving no
			// user without FB_ID, and switch to the existing one.
			File.WriteAllText(Path.Combine(d, "parse-store.json"), "{\"classes\":{\"_User\":{\"anon\":{}}},\"sessions\":{\"r:anon\":\"anon\"}}");
			SeedUser("100", null);
		});
		PFAgent.Instance.LoginWithSessionToken("r:anon", OnPF);
		AssertAnswer(PFCode.SUCCESS);
		GameRun.Do("tap Settings", "tap Login");
		Assert.Equal("100", PFAgent.Instance.FacebookId);
		Assert.Null(ParseObject.GetQuery("_User").WhereEqualTo("FB_ID", null).FirstOrDefaultAsync().Result);
		Assert.Equal(PlayerPrefs.GetString("MFSD"), UserRow("100")["MFSD"]);
		Assert.Equal(4000, GameDataManager.getGoldBankSaveData());
	}

	[Fact]
	public void A_rejected_cloud_login_token_loads_the_local_save_then_saves_it() {
		string _local = Edited(FirstSave(), 5, 3000);
		GameRun.Start(d => {
			// Slot 2 holds login data with the session token r:gone, which the server does not
			// know, and PlayerPrefs hold a level 5 save with 3000 gold. The start must fall back
			// to that save and write it back unchanged.
			File.WriteAllText(Path.Combine(d, "gameservice.json"), "{\"account\":\"p1\",\"signedIn\":true,\"slots\":{\"2\":\"0;r:gone;obj;100\"}}");
			PlayerPrefs.SetString("MFSD", _local);
			PlayerPrefs.Save();
		});
		AssertProgress(5, 3000);
		Assert.Equal("5", Level(PlayerPrefs.GetString("MFSD")));
		Assert.Equal(3000, Gold(PlayerPrefs.GetString("MFSD")));
	}
}
