// Stand-in for Prime31's IAP combo and Google IAB plug-ins (IAP, IAPProduct, GooglePurchase, GoogleIAB): Google Play
// billing without a store. Product data comes back with a price for each known product id; every purchase answers
// unpaid (false, with an error), and nothing is owned.
using System;
using System.Collections.Generic;
using System.Linq;

public class IAPProduct
{
	public string productId;
	public string title;
	public string price;
}

public class GooglePurchase
{
	public string productId;
	public string developerPayload;
}

public class GoogleIAB
{
	internal static bool logging;
	public static void enableLogging(bool shouldEnable) { logging = shouldEnable; }
	internal static void Log(string text) { if (logging) UnityEngine.Debug.Log("GoogleIAB: " + text); }
}

public static class IAP
{
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		{ "trivianinja_coin_pack_1", "$0.99" }, { "trivianinja_coin_pack_2", "$4.99" }, { "trivianinja_coin_pack_3", "$9.99" },
		{ "trivianinja_coin_pack_4", "$19.99" }, { "trivianinja_coin_pack_5", "$49.99" },
		{ "trivianinja_spin_pack_1", "$0.99" }, { "trivianinja_spin_pack_2", "$2.99" }, { "trivianinja_spin_pack_3", "$6.99" },
		{ "trivianinja_spin_pack_4", "$17.99" }, { "trivianinja_spin_pack_5", "$79.99" },
		{ "trivianinja_life_recharge", "$0.99" }, { "trivianinja_learn_license", "$4.99" }, { "trivianinja_exam_license", "$4.99" }
	};

	public static void init(string androidPublicKey)
	{
		androidPurchasedItems = new List<GooglePurchase>();
		GoogleIAB.Log("billing set up");
	}

	// Unknown ids are left out, as the store leaves them out.
	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = androidSkus.Where(prices.ContainsKey)
			.Select(id => new IAPProduct { productId = id, title = id, price = prices[id] }).ToList();
		completionHandler(products);
	}

	// Every purchase answers unpaid.
	static void Purchase(string productId, Action<bool, string> completionHandler)
	{
		GoogleIAB.Log("purchase of " + productId + " not paid");
		completionHandler(false, "Purchase not completed: payment was not made (" + productId + ")");
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	public static void consumeProduct(string productId, Action<bool, string> completionHandler)
	{
		bool owned = androidPurchasedItems.Any(p => p.productId == productId);
		completionHandler(owned, owned ? string.Empty : "Item not owned: " + productId);
	}
}
