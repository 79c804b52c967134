/*
 * Checks master choice from the scripted pings. A player more than 30 ms better than the current
 * master takes over, and a forced hand-over goes to the lowest other ping. This client reports its
 * averaged ping to the master.
 */
using Xunit;

public class PingTests {

	[Fact]
	public void APlayerWithAClearlyBetterPingBecomesMasterAndThisClientSendsItsPingThere () {
		Game.FirstRun ();
		Assert.Contains ("[Label] Ping: 118 ms", Game.Do ("ping 120", "wait 1"));
		Game.Do ("player 2 80");
		Assert.Equal (2, LevelManager.me.master);
		Assert.False (LevelManager.me.IsMasterClient ());

		Game.Do ("wait 10");
		Assert.Contains ("RPC SendPingData(1, 118) sent to the master client, player 2", Game.Printed);
	}

	[Fact]
	public void ACandidateNotMoreThan30msBetterLeavesTheMasterInPlace () {
		Game.FirstRun ();
		// With this client at 118 ms, 88 is exactly 30 ms better and leaves master 1 in place,
		// while 87, 31 ms better, hands it to player 3.
		Game.Do ("ping 120", "wait 1", "player 3 88");
		Assert.Equal (1, LevelManager.me.master);
		Game.Do ("player 3 87");
		Assert.Equal (3, LevelManager.me.master);
	}

	[Fact]
	public void ForceChangeMasterHandsOverToTheBestOtherPlayer () {
		Game.FirstRun ();
		Game.Do ("ping 120", "wait 1", "player 2 200", "player 3 150");
		Assert.Equal (1, LevelManager.me.master);
		PingManager.me.ForceChangeMaster (true);
		Assert.Equal (3, LevelManager.me.master);
	}

	[Fact]
	public void ThePingIsAveragedOverTheLast30Samples () {
		Game.FirstRun ();
		// After 40 samples at 100, the last 35 are at 200, so the last 30 should all be near 200.
		Game.Do ("ping 100", "wait 40", "ping 200", "wait 35");
		Assert.InRange (PingManager.me.averagePing, 190, 200);
	}
}
