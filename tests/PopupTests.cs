/*
 * Exercises the popup queue through its public calls: opening with queue, immediate and
 * right-after-this insertion, closing the shown popup by tap or escape, and terminating all. A
 * destroyed popup compares equal to null through Unity's overloaded equality, and the tests use
 * that to see that a popup closed. The last two tests fill in each small popup's texts and check
 * the results and side effects of its buttons.
 */
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;
using W = PopupSystem.PopupWindowType;

// Popup queue, alert dialog and the small popups, from a running program.
public class PopupTests
{
	/// <summary>
	/// The defaults are the plain case: the popup goes to the end of the queue and shows without
	/// motion. One second of engine time lets the show finish before the caller inspects it.
	/// </summary>
	static PopupBase Open(W type, PopInsertType insert = PopInsertType.QUEUE, PopUpMethod method = PopUpMethod.DIRECT) {
		PopupBase _pop = PopupSystem.Instance.OpenPop(type, insert, method);
		Engine.Run(1f);
		return _pop;
	}

	[Fact]
	public void Queue_shows_in_order_immediate_goes_over_and_back_closes_the_top() {
		GameRun.Start();
		// QUEUE puts the second popup behind the first, so only the head shows until it closes.
		PopupBase _first = Open(W.CARD_INTRODUCTION), _second = Open(W.REMOVE_ACTIVE);
		Assert.True(Shown(_first));
		Assert.False(Shown(_second));
		GameRun.Do("tap Close");
		Assert.True(_first == null);
		Assert.True(Shown(_second));

		// IMMEDIATE hides the shown popup and shows the new one over it. Closing that one brings
		// back the hidden popup instead of moving on in the queue.
		PopupBase _over = Open(W.NOTI_CLAIM, PopInsertType.IMMEDIATE);
		Assert.False(Shown(_second));
		Assert.True(Shown(_over));
		GameRun.Do("key escape");
		Assert.True(_over == null);
		Assert.True(Shown(_second));
		GameRun.Do("key escape");
		Assert.True(_second == null);
		// Escape closed both popups, so none is left stacked.
		Assert.False(PopupSystem.Instance.HasPopStack());
	}

	[Fact]
	public void Immediate_over_a_sliding_popup_waits_for_its_hide() {
		GameRun.Start();
		// Both popups slide in from the top, and the immediate one waits for the head's hide
		// motion before it shows.
		PopupBase _first = Open(W.CARD_INTRODUCTION, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER);
		PopupBase _over = Open(W.REMOVE_ACTIVE, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
		Assert.False(Shown(_first));
		Assert.True(Shown(_over));
		GameRun.Do("tap Yes");
		Assert.True(_over == null);
		Assert.True(Shown(_first));
		// After it comes back, the sliding popup sits at local position zero, its centre, not
		// where its hide motion left it.
		Assert.Equal(Vector3.zero, _first.m_popMain.transform.localPosition);
	}

	[Fact]
	public void Right_after_this_goes_behind_the_head_and_terminate_all_empties_the_queue() {
		GameRun.Start();
		// RIGHT_AFTER_THIS places the third popup directly behind the shown head, ahead of _last,
		// even though it was opened last.
		PopupBase _head = Open(W.CARD_INTRODUCTION), _last = Open(W.REMOVE_ACTIVE), _next = Open(W.JOURNEY_END_GATE, PopInsertType.RIGHT_AFTER_THIS);
		GameRun.Do("tap Close");
		Assert.True(Shown(_next));
		Assert.False(Shown(_last));
		// TerminateAllPop also removes popups still waiting, and the engine second lets their
		// destruction take place.
		PopupSystem.Instance.TerminateAllPop();
		Engine.Run(1f);
		Assert.True(_next == null && _last == null);
		Assert.False(PopupSystem.Instance.HasPopStack());
		Assert.False(PopupSystem.Instance.IsPopRunning);
	}

	[Fact]
	public void Alert_dialog_shows_its_texts_and_reports_the_tapped_button() {
		GameRun.Start();
		int _tapped = -1;
		// The loop runs twice so that Button1 reports 0 and Button2 reports 1: the callback gets
		// the button's index counted from zero.
		for(int i = 0; i < 2; i++) {
			PopupAlertDialog _alert = (PopupAlertDialog)Open(W.ALERT_DIALOG);
			_alert.SetTitle("A long title for the dialog");
			_alert.SetBody("Body text");
			_alert.SetButtonText(0, "OK");
			_alert.SetButtonText(1, "Cancel");
			_alert.m_OnButtonClicked = b => _tapped = b;
			Assert.Equal("A long title for the dialog", Text(_alert, "Main/Title"));
			// The title's character limit grows to the length of the text it was given, 27 for
			// this title.
			Assert.Equal("A long title for the dialog".Length, _alert.m_title.maxChars);
			Assert.Equal("Body text", Text(_alert, "Main/Body"));
			Assert.Equal("OK", Text(_alert, "Main/Button1/Text"));
			Assert.Equal("Cancel", Text(_alert, "Main/Button2/Text"));
			GameRun.Do("tap Button" + (i + 1));
			Assert.Equal(i, _tapped);
			Assert.True(_alert == null);
		}
	}

	[Fact]
	public void Small_popups_show_their_texts_and_their_buttons_give_their_results() {
		GameRun.Start();
		PopupCardIntro _intro = (PopupCardIntro)Open(W.CARD_INTRODUCTION);
		_intro.setSloganText("Collect the chips");
		Assert.Equal("Collect the chips", Text(_intro, "Main/Slogan"));
		GameRun.Do("tap Close");
		Assert.True(_intro == null);

		foreach(bool _yes in new[] { true, false }) {
			bool? _answer = null;
			PopupRemoveActive _remove = (PopupRemoveActive)Open(W.REMOVE_ACTIVE);
			_remove.m_OnActionReturned = a => _answer = a;
			// Yes reports true and No reports false to m_OnActionReturned, and either one closes
			// the popup.
			GameRun.Do(_yes ? "tap Yes" : "tap No");
			Assert.Equal(_yes, _answer);
			Assert.True(_remove == null);
		}

		PopupInstantUnlockBasic _basic = (PopupInstantUnlockBasic)Open(W.INSTANT_UNLOCK_BASIC);
		// Level 12 is drawn with one digit sprite per place: D0 is "num_1" and D1 is "num_2". D2
		// is hidden because 12 has only two digits.
		_basic.SetLevelRequiredToUnlock(12);
		_basic.SetUnlockItemName("Spike");
		Assert.Equal("num_1", _basic.transform.Find("Main/Level/D0").GetComponent<tk2dBaseSprite>().spriteName);
		Assert.Equal("num_2", _basic.transform.Find("Main/Level/D1").GetComponent<tk2dBaseSprite>().spriteName);
		Assert.False(_basic.transform.Find("Main/Level/D2").gameObject.activeSelf);
		// The item name fills the format slot of the localized message.
		Assert.Equal(string.Format(Language.Get("POP_MSG_UNLOCK_BASIC"), "Spike"), Text(_basic, "Main/Description"));
		GameRun.Do("tap Close");

		int _unlocked = 0;
		PopupInstantUnlock _unlock = (PopupInstantUnlock)Open(W.INSTANT_UNLOCK);
		_unlock.SetLevelRequiredToUnlock(7);
		_unlock.SetUnlockPrice("30");
		_unlock.m_onClickInstantUnlockButton = () => _unlocked++;
		Assert.Equal("num_7", _unlock.transform.Find("Main/Level/D0").GetComponent<tk2dBaseSprite>().spriteName);
		Assert.Equal("30", Text(_unlock, "Main/Unlock/Price"));
		GameRun.Do("tap Unlock");
		Assert.Equal(1, _unlocked);
		Assert.True(_unlock == null);

		int _gold = GameDataManager.getGoldBankSaveData();
		PopupNotiClaim _claim = (PopupNotiClaim)Open(W.NOTI_CLAIM);
		// Claiming adds 150 to the gold bank, closes the popup and opens the money announcement
		// showing "150".
		_claim.setNotiClaimInfo(150);
		Assert.Equal(string.Format(Language.Get("UI_NOTI_MSG", "in_game"), 150), Text(_claim, "Main/Message"));
		GameRun.Do("tap Claim");
		Assert.Equal(_gold + 150, GameDataManager.getGoldBankSaveData());
		Assert.True(_claim == null);
		GameObject _money = GameHost.FindActive("UNLOCK_IAP_MONEY(Clone)");
		Assert.NotNull(_money);
		Assert.Equal("150", _money.transform.Find("Main/Text").GetComponent<tk2dTextMesh>().text);

		PopupBase _gate = Open(W.JOURNEY_END_GATE);
		// Feedback opens the store page but leaves the gate popup open.
		Assert.Contains("[Application] OpenURL market://details?id=com.evmevan.mobfish", Printed("tap Feedback"));
		Assert.True(Shown(_gate));
		GameRun.Do("tap Close");
		Assert.True(_gate == null);

		// This popup is opened through a type looked up by name rather than through the enum.
		PopupUpdateVersion _update = (PopupUpdateVersion)PopupSystem.Instance.OpenPop(Util.getPopUp("UPDATE_VERSION"));
		_update.setPopUpInfo("New version 1.2", "Faster fish");
		Assert.Equal("New version 1.2", Text(_update, "Main/Title"));
		Assert.Equal("Faster fish", Text(_update, "Main/Message"));
		// No closes without asking to quit. Yes opens the store page and requests a quit.
		GameRun.Do("tap No");
		Assert.True(_update == null);
		Assert.False(Engine.QuitRequested);
		PopupSystem.Instance.OpenPop(Util.getPopUp("UPDATE_VERSION"));
		string _printed = Printed("tap Yes");
		Assert.Contains("[Application] OpenURL market://details?id=com.evmevan.mobfish", _printed);
		Assert.True(Engine.QuitRequested);
	}
}
