// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
public class IAPProduct
{
    public string productId;
    public string price;
}
public class GooglePurchase
{
    public string productId;
    public string developerPayload;
}
public class GoogleIAB
{
    public static void enableLogging(bool shouldEnable) { }
}
public static class IAP
{
    public static List<GooglePurchase> androidPurchasedItems;
    public static void init(string androidPublicKey) { }
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) { }
    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) { }
    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) { }
    public static void consumeProduct(string productId, Action<bool, string> completionHandler) { }
}
public class GPGAchievementMetadata
{
    public string achievementId;
}
public class GPGManager
{
    public static event Action<string> authenticationFailedEvent;
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string, string> incrementAchievementFailedEvent;
}
public class PlayGameServices
{
    public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { }
    public static void attemptSilentAuthentication() { }
    public static void authenticate() { }
    public static void signOut() { }
    public static bool isSignedIn() { throw null; }
    public static void showAchievements() { }
    public static void loadAllEvents() { }
    public static List<GPGAchievementMetadata> getAllAchievementMetadata() { throw null; }
}

