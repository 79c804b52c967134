/*
 * Checks the reminders scheduled when the game goes away. Opening reminder 3 shows the
 * welcome-back dialog and adds ©4000 to both the saved and the live coins, but only once. Pausing
 * twice and then quitting still prints five schedules in all.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class NotificationTests {
	const string dialog = "[Label] WE MISSED YOU! HERE IS ©4000 TO GET YOU BACK ON YOUR FEET!";

	[Fact]
	public void AnOpenedReminderPaysItsCoinsOnceAndSaysSo () {
		Game.FirstRun ();
		Game.Do ("pause");
		Assert.Contains ("Notification 3 in 604800 s", Game.Printed);

		Assert.Contains (dialog, Game.Do ("open 3", "resume"));
		Assert.Equal (9000, PlayerPrefs.GetInt ("Coins"));
		Assert.Equal (9000, LevelManager.me.coins);
		Assert.DoesNotContain (dialog, Game.Do ("click OK", "resume"));
		Assert.Contains ("[Label] ©9000", Game.Do ("click SHOP"));
	}

	[Fact]
	public void RemindersAreScheduledOnceHoweverOftenTheGameGoesAway () {
		Game.FirstRun ();
		Game.Do ("pause", "pause", "quit");
		Assert.Equal (5, Regex.Matches (Game.Printed, "Notification \\d+ in").Count);
	}

	[Fact]
	public void AnUnknownReminderPaysNothing () {
		Game.FirstRun ();
		// The test then opens reminder 1 under this unrewarded name: coins stay at the starting
		// 5000, yet LastNotification becomes 1.
		NotificationManager.SetNotification (60, "NotificationUnknown", 50);
		Assert.DoesNotContain (Game.Do ("open 1", "resume"), line => line.Contains ("WE MISSED YOU"));
		Assert.Equal (5000, PlayerPrefs.GetInt ("Coins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("LastNotification"));
	}
}
