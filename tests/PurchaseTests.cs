using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PurchaseTests {

	[Fact]
	public void AnUnpaidPurchaseFailsAndGrantsNothing () {
		Game.FirstRun ();
		List<string> misc = Game.Do ("click SHOP", "click MISC");
		Assert.Contains ("[Label] Remove Adds", misc);
		Assert.Contains ("[Label] Remove all adds", misc);

		List<string> failed = Game.Do ("click $1.99");
		Assert.Contains (failed, line => line.StartsWith ("[Label] YOUR PURCHASE HAS FAILED."));
		Assert.DoesNotContain ("[Button] $1.99", failed);
		// The buy button stays hidden while the failure dialog is up and returns only after OK.
		Assert.Contains ("[Button] $1.99", Game.Do ("click OK"));
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAds"));
	}

	[Fact]
	public void APaidCreditPackAddsItsCoinsAndSaysSo () {
		Game.FirstRun ();
		// Without this the purchase fails, as in the first test.
		GoogleIAB.paying = true;
		// With ©5000 the ©8000 gun brings up the short-on-money dialog, whose OK leads to the
		// credit offers, so $0.99 adds ©10000: 5000 + 10000 = 15000.
		List<string> credits = Game.Do ("click SHOP", "click »", "click »", "click Buy for ©8000", "click OK", "click $0.99");
		Assert.Contains ("[Label] ©15000", credits);
		Assert.Contains ("[Label] THANK YOU FOR YOUR PURCHASE. ©10000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.", credits);
	}

	[Fact]
	public void APaidOneTimeItemIsAlreadyBoughtFromThenOnAndRemoveAdsEndsTheBanner () {
		Game.FirstRun ();
		GoogleIAB.paying = true;
		Assert.Contains ("[Label] THANK YOU FOR YOUR PURCHASE. YOU WILL NO LONGER SEE ADS.", Game.Do ("click SHOP", "click MISC", "click $1.99"));
		Assert.Contains ("[Button, disabled] ALREADY BOUGHT", Game.Do ("click OK"));
		Game.Do ("click BACK");
		Assert.False (AdmobBanner.shown);

		Game.NextRun ();
		Assert.Contains ("[Button, disabled] ALREADY BOUGHT", Game.Do ("click SHOP", "click MISC"));
		// Remove Ads is saved, so the next run must never print the banner as shown.
		Assert.DoesNotContain ("shown", Game.Printed);
	}

	[Fact]
	public void APurchaseTheStoreStillHoldsIsGrantedAtStartNotBoughtAgain () {
		Game.FirstRun (() => {
			GoogleIAB.paying = true;
			// Bought before Scene.Build, so the store already holds the product at start. Paying
			// is switched off again, so the grant must come from that holding and not from a new
			// purchase.
			GoogleIAB.purchaseProduct ("doublescore");
			GoogleIAB.paying = false;
		});
		Assert.Contains ("[Label] THANK YOU FOR YOUR PURCHASE. YOUR SCORE WILL BE DOUBLED FROM NOW ON.", Game.Do (""));
		Assert.Equal (1, PlayerPrefs.GetInt ("DoubleScore"));
	}

	[Fact]
	public void ARewardVideoPays200ThenWaitsFiveMinutes () {
		Game.FirstRun ();
		Assert.Contains ("[Label] ©5200", Game.Do ("click SHOP", "click »", "click EARN FREE ©200"));
		Assert.DoesNotContain ("[Button]  EARN FREE ©200", Game.Do ("click «", "click »"));

		// LastAdShown holds DateTime ticks as a string; six minutes ago is past the five-minute
		// wait, so the offer comes back.
		Game.NextRun (() => PlayerPrefs.SetString ("LastAdShown", DateTime.Now.AddMinutes (-6).Ticks.ToString ()));
		Assert.Contains ("[Button]  EARN FREE ©200", Game.Do ("click SHOP", "click »"));
	}
}
