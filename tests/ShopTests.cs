/*
 * Checks the weapon shop from its pages of buttons. Buying takes the price, marks the weapon
 * owned, equips it, and keeps all of this in the next run. Each upgrade doubles its price until
 * the maximum is reached. A price above the coins held opens a dialog that offers credits.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests {

	[Fact]
	public void BuyingAWeaponTakesItsPriceOwnsEquipsAndSavesIt () {
		Game.FirstRun ();
		List<string> shop = Game.Do ("click SHOP", "click »");
		Assert.Contains ("[Label] Shotgun", shop);
		// The shotgun's upgrade stays disabled until it is owned; after buying, the same button is
		// enabled.
		Assert.Contains ("[Button, disabled] (+) ©800", shop);

		shop = Game.Do ("click Buy for ©3000");
		// 5000 - 3000 = 2000, and the same amount must come back after NextRun.
		Assert.Contains ("[Label] ©2000", shop);
		Assert.Contains ("[Button, disabled] IN INVENTORY", shop);
		Assert.Contains ("[Button] (+) ©800", shop);
		Assert.Equal (1, PlayerPrefs.GetInt ("EquippedPrimaryShopIndex"));
		Assert.Equal (9, PlayerPrefs.GetInt ("EquippedPrimaryWeaponsIndex"));

		Game.NextRun ();
		shop = Game.Do ("click SHOP", "click »");
		Assert.Contains ("[Label] ©2000", shop);
		Assert.Contains ("[Button, disabled] IN INVENTORY", shop);
	}

	[Fact]
	public void AnUpgradeAddsItsStepUpToTheMaxAndDoublesItsPrice () {
		Game.FirstRun ();
		Assert.Contains ("[Button] (+) ©1000", Game.Do ("click SHOP", "click (+) ©500"));
		List<string> shop = Game.Do ("click (+) ©1000");
		// 5000 - 500 - 1000 = 3500; two steps reach the maximum, so the button then reads Full.
		Assert.Contains ("[Label] ©3500", shop);
		Assert.Contains ("[Button, disabled] Full", shop);

		// Load with false reads the saved upgrades: damage 30 after both steps, next price 2000
		// after 500 and 1000. Load with true gives 20, the damage before any upgrade.
		WeaponAttribute rifle = WeaponAttributes.Load (false, string.Empty).PrimaryWeapons[0];
		Assert.Equal (30, rifle.Damage);
		Assert.Equal (2000, rifle.DamageUpgradePrice);
		Assert.Equal (20, WeaponAttributes.Load (true, string.Empty).PrimaryWeapons[0].Damage);
	}

	[Fact]
	public void ShortOnMoneyOffersCreditsAndCancelCloses () {
		Game.FirstRun ();
		List<string> shop = Game.Do ("click SHOP", "click »", "click »", "click Buy for ©8000");
		// YOU NEED is the shortfall: the ©8000 price minus the ©5000 held gives ©3000.
		Assert.Contains (shop, line => line.Contains ("SHORT ON IN-GAME MONEY") && line.Contains ("YOU HAVE: ©5000 YOU NEED: ©3000"));
		Assert.DoesNotContain (Game.Do ("click CANCEL"), line => line.Contains ("SHORT ON IN-GAME MONEY"));

		Assert.Contains ("[Box] BUY CREDITS", Game.Do ("click Buy for ©8000", "click OK"));
		// BACK from the credit offers returns to the shop page it came from, and a second BACK
		// returns to the main menu.
		Assert.Contains ("[Label] Machine Gun", Game.Do ("click BACK"));
		Assert.Contains ("[Button] SHOP", Game.Do ("click BACK"));
	}
}
