/*
 * Drives journey mode through JourneySystem, the chips-lock popup and GameSystem's friend score
 * boards. GameRun starts and restarts the game, taps controls and steps time, and a Parse store is
 * seeded with friends' rows as their own games would write them. The helpers share the static
 * m_board: Ask clears it, hooks GameSystem's score callback, runs the request plus one second of
 * engine time and returns what arrived, so a null result means no board came back. Tests that need
 * Facebook call StartWithFriends, which writes a profile file into the start directory before
 * signing in.
 */
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;

// Journey progress and chips gate, high scores, friends' zone board, journey board and map.
public class JourneyTests
{
	/// <summary>
	/// Reads the singleton on each access instead of caching it, so it follows whatever instance
	/// the running game holds.
	/// </summary>
	static JourneySystem Journey { get { return JourneySystem.Instance; } }

	// Signed in to Facebook as "me" with friends f1 and f2.
	static void StartWithFriends() {
		// The callback writes the profile into the directory GameRun.Start hands it, so Login must
		// come after Start for the file to exist.
		GameRun.Start(dir => File.WriteAllText(Path.Combine(dir, "facebook.json"),
			"{\"id\":\"me\", \"name\":\"Me\", \"friends\":[{\"id\":\"f1\", \"name\":\"Ann\"}, {\"id\":\"f2\", \"name\":\"Bob\"}]}"));
		FBAgent.Instance.Login(null);
	}

	// A friend's row, written as the friend's own game would.
	static void Row(string className, string id, string field, long value) {
		// Updates the friend's existing row in that class or else makes a new one, so a second Row
		// call for the same id overwrites the field instead of adding a row; later steps rely on
		// this to raise f1's level_3 from 800 to 1000 and move f1 from level 7 to 9.
		ParseObject _row = ParseObject.GetQuery(className).WhereEqualTo("FB_ID", id).FirstOrDefaultAsync().Result ?? new ParseObject(className);
		_row["FB_ID"] = id;
		_row[field] = value;
		// Wait and Result block until the store call finishes, so the row is there for the game's
		// next query.
		_row.SaveAsync().Wait();
	}

	static string Board(FBScoreBoard board) {
		// Renders rows as "fbId:score" joined by spaces in board order, e.g. "f1:700 me:500
		// f2:300", so one string compare checks both contents and sort order.
		return string.Join(" ", board.m_scoreList.Select(r => r.m_fbId + ":" + r.m_score));
	}

	static FBScoreBoard m_board;

	static FBScoreBoard Ask(System.Action request) {
		// Cleared first so a board left by an earlier request cannot pass as this request's
		// answer.
		m_board = null;
		GameSystem.Instance.m_fbScoreCallback = b => m_board = b;
		request();
		// One second of engine time lets the asynchronous request finish and call back before
		// m_board is read.
		Engine.Run(1f);
		return m_board;
	}

	// Clears levels up to the gate: the map raises the unlock level after each win on the top level.
	static void ClearUpTo(int level) {
		// Each pass plays the current top level before raising it, because the test shows that a
		// raise without a win on the new top level leaves UnlockLevel at 2.
		while(Journey.UnlockLevel <= level) {
			Journey.setCurrentLevel(Journey.UnlockLevel);
			Journey.increaseUnlockLevel();
		}
	}

	[Fact]
	public void Levels_unlock_to_the_gate_the_chips_lock_opens_it_and_records_survive_a_restart() {
		GameRun.Start();
		// Player level 8 is set before checkGameMapAvailability, which then reports the journey as
		// NEW with level 1 open.
		GameDataManager.initPlayerLevel(8);
		Journey.checkGameMapAvailability();
		Assert.Equal(GameMapLevel.NEW, Journey.JourneyCondition);
		Assert.Equal(1, Journey.CurrentUnlockLevel);
		Journey.setCurrentLevel(1);
		Journey.increaseUnlockLevel();
		Assert.Equal(2, Journey.CurrentUnlockLevel);
		Assert.True(Journey.NeedToPlayEffect);
		Journey.increaseUnlockLevel();
		Assert.Equal(2, Journey.UnlockLevel);
		ClearUpTo(10);
		Assert.Equal(10, Journey.CurrentUnlockLevel);
		Assert.False(Journey.NeedToPlayEffect);

		// LOCK_1 asks C_d_01 twice and C_d_02 twice; one C_d_02 short sends the player to the card shop.
		CardSystem.Instance.addCardAmount("C_d_01", 2);
		// Three of the four cards are held: C_d_02 is one short.
		CardSystem.Instance.addCardAmount("C_d_02", 1);
		PopupJourneyChipsLock _lock = (PopupJourneyChipsLock)PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.JOURNEY_CHIPS_LOCK, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
		_lock.setLock(Journey.LevelLock);
		_lock.m_onChipsRemovedEvent += Journey.LevelLockUnlocked;
		GameRun.Do("wait 1");
		// Only the fourth slot, the second C_d_02, is still locked.
		Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => Obj("Chip" + i + "/Lock") != null));
		Assert.Equal("C_d_02", Obj("Chip4/Card").GetComponent<tk2dSprite>().spriteName);
		// With a card missing, Unlock opens the card shop and takes no cards.
		GameRun.Do("tap Unlock");
		Assert.NotNull(Obj("BUY_CARD(Clone)"));
		Assert.Equal(1, CardSystem.Instance.getCardAmount("C_d_02"));
		CardSystem.Instance.addCardAmount("C_d_02", 1);
		// Closing the shop after adding the card refreshes the lock, so Chip4 opens.
		GameRun.Do("tap Close", "wait 1");
		Assert.Null(Obj("Chip4/Lock"));
		GameRun.Do("tap Unlock", "wait 1");
		Assert.Null(Obj("JOURNEY_CHIPS_LOCK(Clone)"));
		// Unlocking spends all four cards (2 + 2 leaves 0), and the event moves the gate to LOCK_2
		// and opens level 11.
		Assert.Equal(0, CardSystem.Instance.getCardAmount("C_d_01") + CardSystem.Instance.getCardAmount("C_d_02"));
		Assert.Equal(JourneyLevelLock.LOCK_2, Journey.LevelLock);
		Assert.Equal(11, Journey.CurrentUnlockLevel);

		Journey.setCurrentLevel(3);
		// The first score on level 3 is a new best and returns true; the lower 4000 returns false
		// and leaves SPIKE as the best's weapon.
		Assert.True(Journey.addScoreToLevel(5000, PowerType.SPIKE, new[] { "C_d_01", "-1", "-1" }));
		Assert.False(Journey.addScoreToLevel(4000, PowerType.SAW, null));
		// Both depths add to TotalMeter (120 + 150 = 270 after the restart), but only the first is
		// kept as best: the second call returns false and BestDepth stays 120.
		Assert.True(Journey.checkBestDepth(120));
		Assert.False(Journey.checkBestDepth(150));
		// The asserts after the restart show the first call landing on level 3 with 2 stars and
		// the second on level 4 with 1 star.
		Journey.setStar(2);
		Journey.setStar(1);
		// Only what is saved here survives; every assert after Restart reads values back from the
		// save.
		GameSystem.Instance.GameSave.SaveGame();
		GameRun.Restart();
		Assert.Equal(11, Journey.CurrentUnlockLevel);
		Assert.Equal(JourneyLevelLock.LOCK_2, Journey.LevelLock);
		Assert.Equal(5000, Journey.getLevelBestScore(3));
		// ListOfLevels is zero-based, so index 2 is level 3.
		Assert.Equal(PowerType.SPIKE, Journey.ListOfLevels[2].BestScore.weapon);
		Assert.Equal(120, Journey.ListOfLevels[2].BestDepth);
		Assert.Equal(270UL, Journey.TotalMeter);
		Assert.Equal(2, Journey.getLevelStar(3));
		Assert.Equal(1, Journey.getLevelStar(4));
		Assert.Equal(0, Journey.getLevelBestScore(4));
	}

	[Fact]
	public void High_scores_show_a_levels_best_or_empty() {
		GameRun.Start();
		Journey.setCurrentLevel(5);
		Journey.addScoreToLevel(1234567, PowerType.SPIKE, new[] { "A_s_01", "-1", "B_d_02" });
		// Builds the view from its Resources prefab directly, outside the popup system.
		JourneyHighScores _view = ((GameObject)Object.Instantiate(Resources.Load("Views/JourneyHighScores"))).GetComponent<JourneyHighScores>();
		_view.setLevel(5);
		_view.setHighScore(Journey.ListOfLevels[4].BestScore);
		Engine.Run(0.1f);
		Assert.Equal(string.Format(Language.Get("UI_JOURNEY_LEVEL", "in_game"), "5"), _view.m_txtLvl.text);
		Assert.Equal("1,234,567", Obj("Best/Score").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(Language.Get("SPIKE", "shop"), Obj("Best/Weapon").GetComponent<tk2dTextMesh>().text);
		// The date shown is the day the score was set, formatted yyyy/MM/dd.
		Assert.Equal(System.DateTime.Now.ToString("yyyy/MM/dd"), Obj("Best/Date").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("A_s_01", Obj("Cards/Card1").GetComponent<tk2dSprite>().spriteName);
		// A "-1" entry leaves its slot with no card object, while the later "B_d_02" still fills
		// slot 3.
		Assert.Null(Obj("Cards/Card2"));
		Assert.NotNull(Obj("Cards/Card3"));

		// Index 5 is level 6, which was never played, so its empty best shows "-", no weapon and
		// no cards.
		_view.setHighScore(Journey.ListOfLevels[5].BestScore);
		Engine.Run(0.1f);
		Assert.Equal("-", Obj("Best/Score").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("", Obj("Best/Weapon").GetComponent<tk2dTextMesh>().text);
		Assert.Null(Obj("Cards/Card1"));
	}

	[Fact]
	public void Zone_board_lists_friends_and_player_sorted_then_answers_from_the_cache() {
		StartWithFriends();
		Row("CORALBAY_SCORE", "f1", "score", 700);
		Row("CORALBAY_SCORE", "f2", "score", 300);
		// Writes the player's 500 and returns friends plus player sorted high to low; m_index is
		// the player's zero-based place.
		FBScoreBoard _board = Ask(() => GameSystem.Instance.insertIntoScoreBoard(GameMap.CORALBAY, 500));
		Assert.Equal("f1:700 me:500 f2:300", Board(_board));
		Assert.Equal(1, _board.m_index);
		Assert.Equal(500L, ParseObject.GetQuery("CORALBAY_SCORE").WhereEqualTo("FB_ID", "me").FirstAsync().Result["score"]);

		// A friend's new best shows only once the cache is forced or stale; a lower own score is not written.
		Row("CORALBAY_SCORE", "f2", "score", 900);
		// Without forcing, getScoreBoard hands back the same cached object, so f2's new 900 is not
		// seen.
		Assert.Same(_board, Ask(() => GameSystem.Instance.getScoreBoard(GameMap.CORALBAY, false)));
		Assert.Equal("f1:700 me:500 f2:300", Board(_board));
		// 100 is below the stored 500, so nothing is written and the board is unchanged.
		_board = Ask(() => GameSystem.Instance.insertIntoScoreBoard(GameMap.CORALBAY, 100));
		Assert.Equal("f1:700 me:500 f2:300", Board(_board));
		// A forced refresh reads f2's 900, and the player drops to index 2.
		_board = Ask(() => GameSystem.Instance.getScoreBoard(GameMap.CORALBAY, true));
		Assert.Equal("f2:900 f1:700 me:500", Board(_board));
		Assert.Equal(2, _board.m_index);
	}

	[Fact]
	public void Without_facebook_the_zone_board_is_null_and_no_friend_is_placed() {
		GameRun.Start();
		Assert.Empty(Journey.getFriendListFromLevel(7));
		// Without a sign-in no callback fires and Ask returns null.
		Assert.Null(Ask(() => GameSystem.Instance.insertIntoScoreBoard(GameMap.HAZARD, 500)));
	}

	[Fact]
	public void Journey_board_per_level_and_friends_on_the_map() {
		StartWithFriends();
		// Journey scores live in one row per friend, with a field per level named level_N.
		Row("JOURNEY_SCORE_00", "f1", "level_3", 800);
		Row("JOURNEY_SCORE_00", "f2", "level_3", 200);
		Row("JOURNEY_SCORE_00", "f2", "level_4", 50);
		Journey.setCurrentLevel(3);
		Journey.addScoreToLevel(400, PowerType.SPIKE, null);
		// The board is built for the current level, 3.
		FBScoreBoard _board = Ask(() => GameSystem.Instance.insertIntoJourneyScoreBoard());
		Assert.Equal("f1:800 me:400 f2:200", Board(_board));
		Assert.Equal(1, _board.m_index);
		Assert.Equal(400L, ParseObject.GetQuery("JOURNEY_SCORE_00").WhereEqualTo("FB_ID", "me").FirstAsync().Result["level_3"]);
		Row("JOURNEY_SCORE_00", "f1", "level_3", 1000);
		// The cache answers for the same level, so f1's new 1000 is not seen.
		Assert.Same(_board, Ask(() => GameSystem.Instance.getJourneyScoreBoard()));
		Journey.setCurrentLevel(4);
		// A new current level gives a new board from the level_4 fields; only f2 has one, and the
		// player, with no level-4 score, is not listed.
		Assert.Equal("f2:50", Board(Ask(() => GameSystem.Instance.getJourneyScoreBoard())));

		Row("JOURNEY_FRIENDLIST", "f1", "Level", 7);
		Row("JOURNEY_FRIENDLIST", "f2", "Level", 7);
		// Loads each friend's Level field; after one second getFriendListFromLevel groups the
		// friends by level.
		Journey.checkFacebookFriendList();
		Engine.Run(1f);
		Assert.Equal(new[] { "f1", "f2" }, Journey.getFriendListFromLevel(7));
		Assert.Empty(Journey.getFriendListFromLevel(8));
		// A sign-in from Settings clears the positions (its own refresh); the next check loads them anew.
		Row("JOURNEY_FRIENDLIST", "f1", "Level", 9);
		// f1's move to 9 is written first but stays unseen until the check after the sign-in.
		GameRun.Do("tap Settings", "tap Logout", "tap Login", "wait 1");
		Assert.Empty(Journey.getFriendListFromLevel(7));
		Journey.checkFacebookFriendList();
		Engine.Run(1f);
		Assert.Equal(new[] { "f2" }, Journey.getFriendListFromLevel(7));
		Assert.Equal(new[] { "f1" }, Journey.getFriendListFromLevel(9));
	}
}
