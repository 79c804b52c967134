// Stand-in for billing (the Google In-App Billing plug-in for Android): no store is reached. The
// listing is this stand-in's own; a purchase fails as unpaid unless a test's own call set paying.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase {
	public string productId;
}

public class GoogleSkuInfo {
	public string productId, description, price;
}

public static class GoogleIABManager {
	public static Action billingSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
}

public static class GoogleIAB {
	/// <summary>Not the plug-in's: false, so the store answers unpaid; only a test sets it.</summary>
	public static bool paying;
	static readonly List<string> owned = new List<string> ();

	/// <summary>Billing is supported here.</summary>
	public static void init (string publicKey) {
		GoogleIABManager.billingSupportedEvent?.Invoke ();
	}

	public static void enableLogging (bool shouldEnable) { }
	public static void setAutoVerifySignatures (bool shouldVerify) { }
	public static void unbindService () { }

	/// <summary>Answers with the owned purchases and the listing's entries among the ids asked.</summary>
	public static void queryInventory (string[] skus) {
		GoogleIABManager.queryInventorySucceededEvent?.Invoke (
			owned.Where (skus.Contains).Select (sku => new GooglePurchase { productId = sku }).ToList (),
			skus.Select (sku => (sku, entry: Listed (sku))).Where (listed => listed.entry != null)
				.Select (listed => new GoogleSkuInfo { productId = listed.sku, description = listed.entry[0], price = listed.entry[1] }).ToList ());
	}

	public static void purchaseProduct (string sku) {
		if (!paying) {
			GoogleIABManager.purchaseFailedEvent?.Invoke ("the payment was declined", 1);
			return;
		}
		owned.Add (sku);
		GoogleIABManager.purchaseSucceededEvent?.Invoke (new GooglePurchase { productId = sku });
	}

	/// <summary>Ends the ownership, so the product can be bought again.</summary>
	public static void consumeProduct (string sku) {
		owned.Remove (sku);
	}

	// The store's listing: a product's description and price, or null for an id not sold here.
	static string[] Listed (string sku) {
		switch (sku) {
			case "removeads": return new[] { "No more ads", "$1.99" };
			case "multiplekill": return new[] { "Bullets pierce zombies", "$2.99" };
			case "doublescore": return new[] { "Double score", "$2.99" };
			case "xpupgrade": return new[] { "One level up", "$0.99" };
			case "instantrevive": return new[] { "20 instant revives", "$0.99" };
			case "armor": return new[] { "Armor", "$2.99" };
			case "healthpack": return new[] { "20 health packs", "$0.99" };
			case "credits10000": return new[] { "©10000 CREDITS", "$0.99" };
			case "credits25000": return new[] { "©25000 CREDITS", "$1.99" };
			case "credits50000": return new[] { "©50000 CREDITS", "$3.99" };
			case "credits100000": return new[] { "©100000 CREDITS", "$6.99" };
			case "credits500000": return new[] { "©500000 CREDITS", "$24.99" };
			case "credits1000000": return new[] { "©1000000 CREDITS", "$39.99" };
			default: return null;
		}
	}
}
