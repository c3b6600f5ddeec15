/*
 * Drives the native plug-in agent in a started game and checks what the simulated phone prints:
 * dialogs, toast, share sheet, the network flag, the reminder scheduled on pause and a
 * notification's one-shot action. Each test starts the game fresh, then feeds typed lines such as
 * taps, answers, offline/online and pause/resume, and reads the printed output or the device
 * state. The network flag is read only after an offline or online line followed by pause and
 * resume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameRun;

// The native plug-in and the daily reminder, from a running program.
public class PluginTests
{
	[Fact]
	public void Dialogs_return_the_typed_answer_and_toast_and_share_print() {
		GameRun.Start();
		PluginAgent _plugin = PluginAgent.Instance;
		List<string> _answers = new List<string>();
		// The trailing argument of Printed is the typed answer: "no" reaches the two-button
		// callback as false, which gives the first "two:False" entry checked below.
		string _shown = Printed(() => _plugin.callDialogBox("Quit", "Leave the game?", "Yes", "No", b => _answers.Add("two:" + b)), "no");
		Assert.Contains("[Phone] dialog \"Quit\": Leave the game? [yes: Yes] [no: No]", _shown);
		Printed(() => _plugin.callDialogBox("Quit", "Leave the game?", "Yes", "No", b => _answers.Add("two:" + b)), "yes", "yes");
		_shown = Printed(() => _plugin.callDialogBox("Note", "Saved", "OK", () => _answers.Add("one")), "yes");
		Assert.Contains("[Phone] dialog \"Note\": Saved [yes: OK]", _shown);
		// Entries follow the order the dialogs were answered; the one-button box calls its
		// parameterless callback, which adds "one".
		Assert.Equal(new[] { "two:False", "two:True", "one" }, _answers);
		// All three dialogs were answered, so none is left open.
		Assert.Null(AndroidDevice.OpenDialog);

		_shown = Printed(() => {
			_plugin.callToast("Saved!");
			_plugin.callShareDialog("Share", "Come and hunt", "https://example.com");
		});
		Assert.Contains("[Phone] toast: Saved!", _shown);
		Assert.Contains("[Phone] share sheet \"Share\": Come and hunt [https://example.com]", _shown);
	}

	[Fact]
	public void Network_check_follows_the_device_and_offline_FB_login_says_no_internet() {
		GameRun.Start();
		Assert.True(PluginAgent.Instance.isNetworkAvailable);
		GameRun.Do("offline", "pause", "resume");
		Assert.False(PluginAgent.Instance.isNetworkAvailable);

		string _shown = Printed("tap Settings", "tap Login");
		// Login while offline shows the no-internet dialog with an empty title and stops before
		// any Facebook sign-in, so no [Facebook] line is printed.
		Assert.Contains("[Phone] dialog \"\": " + Language.Get("POP_MSG_INTERNET_DOWN", "in_game"), _shown);
		Assert.DoesNotContain("[Facebook]", _shown);
		Assert.Contains("dialog answered", Printed("yes"));
		Assert.False(GameSystem.Instance.isUIBlockingLayerOn);

		bool? _reported = null;
		// The callback is set after going offline, so true here means it was called with the
		// restored state when the device came back online.
		PluginAgent.Instance.m_networkCallback = b => _reported = b;
		GameRun.Do("online", "pause", "resume");
		Assert.True(_reported);
		Assert.True(PluginAgent.Instance.isNetworkAvailable);
		Assert.Null(AndroidDevice.OpenDialog);
	}

	[Fact]
	public void Pause_schedules_the_1930_reminder_at_least_48h_ahead_and_resume_clears_it() {
		GameRun.Start();
		DateTime _before = DateTime.Now;
		string _shown = Printed("pause");
		AndroidDevice.Notification _note = Assert.Single(AndroidDevice.Notifications);
		// The fire time is stored under "NOT_reward" as DateTime ticks written as a string.
		DateTime _fire = new DateTime(long.Parse(PlayerPrefs.GetString("NOT_reward")));
		Assert.Equal((1, "reward", 19, 30), (_note.Id, _note.Key, _fire.Hour, _fire.Minute));
		// Example: paused at 20:00 on day 1, 48 hours ahead is 20:00 on day 3, so the first 19:30
		// at or after that is day 4, 71.5 h away, inside 48 to 72.
		Assert.InRange((_fire - _before).TotalHours, 48, 72);
		// The delay in seconds is counted when the notification is scheduled, so it lies between
		// the time left now (with 2 s of slack) and the time left from before the pause.
		Assert.InRange(_note.Seconds, (long)(_fire - DateTime.Now).TotalSeconds - 2, (long)(_fire - _before).TotalSeconds);
		Assert.Contains("[Phone] notification #1 in " + _note.Seconds + " s: " + Language.Get("GAME_TITLE"), _shown);

		GameRun.Do("resume");
		Assert.Empty(AndroidDevice.Notifications);

		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
		Assert.True(GameSystem.Instance.isUIBlockingLayerOn);
		// With the blocking layer up, pause schedules no reminder.
		GameRun.Do("pause");
		Assert.Empty(AndroidDevice.Notifications);
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);

		// A notification's action is there once its time has passed, and only once.
		PluginAgent.Instance.setNotification("T", "M", DateTime.Now.AddMilliseconds(300), "soon", 2);
		Assert.False(PluginAgent.Instance.hasNotificationAction("soon"));
		// The 400 ms sleep passes the 300 ms fire time.
		System.Threading.Thread.Sleep(400);
		Assert.True(PluginAgent.Instance.hasNotificationAction("soon"));
		// The first check consumed the action, so the second one finds nothing.
		Assert.False(PluginAgent.Instance.hasNotificationAction("soon"));
	}
}
