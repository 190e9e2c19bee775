/*
 * Handles in-app purchases through the static IAP wrapper and turns each completed purchase into
 * coins, spins (giro) and lives on the player profile. Start registers one persistent instance.
 * For the REGULAR IAP version only, it also initialises the store and caches product data in
 * GameConstants.IAP_Products. A purchase runs SetProduct, then BuyProduct, then the store
 * callback, which routes to Purchased, PurchaseCancelled, PurchaseAlreadyOwnded or Error. Each of
 * these clears the shared static m_product when it finishes. When no product was set beforehand,
 * Purchased works out the reward from the product ID's position in the ID table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour {
	/// <summary>
	/// Values 0–4 line up with the coin pack indexes 0–4 of productsAndroid, so a member cast to
	/// int is a valid argument for product().
	/// </summary>
	public enum Short_CoinPriceID { COIN_OPTION_1, COIN_OPTION_2, COIN_OPTION_3, COIN_OPTION_4, COIN_OPTION_5 }
	/// <summary>
	/// Starts at 5 so each value equals the index of a spin pack in productsAndroid: SPIN_OPTION_1
	/// is 5 and SPIN_OPTION_5 is 9.
	/// </summary>
	public enum Short_SpinPriceID { SPIN_OPTION_1 = 5, SPIN_OPTION_2, SPIN_OPTION_3, SPIN_OPTION_4, SPIN_OPTION_5 }
	public enum Spin_CoinPriceID { OPTION_1 = 5 }

	/// <summary>
	/// Set by the first Start to run; later instances leave it unchanged.
	/// </summary>
	public static IAPManager instance;
    /// <summary>
    /// Read-only reward bundle of spins, coins and lives, fixed when constructed.
    /// </summary>
    public class InGameProduct
    {
        private int m_giro;
        private int m_coin; 
        private int m_life;

        public InGameProduct(int giro, int coin, int life){
            m_giro = giro;
            m_coin = coin;
            m_life = life;
        }

        public int giro {
            get { return m_giro; }
        }

        public int coin
        {
            get { return m_coin; }
        }

        public int life
        {
            get { return m_life; }
        }

        /// <summary>
        /// Builds a flag sum from the fields that are above zero: giro adds 2, coin adds 4 and life
        /// adds 8. For example, giro 3 and coin 0 give sum 2, so the result is "3 de Sorteios".
        /// Coins and spins together give 6. Any mix that includes life plus another amount (10, 12,
        /// 14), or all zeros (0), falls to default and returns an empty string.
        /// </summary>
        public override string ToString()
        {
            int sum = 0;
            string value = string.Empty;

            if (giro > 0)
                sum += 2;

            if (coin > 0)
                sum += 4;

            if (life > 0)
                sum += 8;

            switch (sum)
            {
                case (2):
                    value = string.Format("{0} de Sorteios", giro);
                    break;

                case (4):
                    value =  string.Format("{0} de Moeda", coin);
                    break;

                case (6):
                    value = string.Format("{0} de Sorteios e {1} de Moedas", giro, coin);
                    break;

                case (8):
                    value = "uma recarga completa de Vidas";
                    break;

                default:
                    break;
            }

            return value;
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance. Null means Purchased must work out the reward
    /// from the product ID itself.
    /// </summary>
    private static IAPManager.InGameProduct m_product;
    /// <summary>
    /// Stays false, which blocks BuyProduct, until Start's REGULAR branch or Enable(true) sets it.
    /// </summary>
    private bool m_ableToBuy;

    /// <summary>
    /// No bounds check: an index outside 0–12 throws IndexOutOfRangeException.
    /// </summary>
    public static string product(int index)
    {
        return productsAndroid[index];
    }

    /// <summary>
    /// Order matters. Purchased maps only indexes 0–9 to rewards and TestPurchase uses index 11, so
    /// indexes 10–12 need a product passed in before the purchase.
    /// </summary>
    private static string[] productsAndroid = new string[] {
        "trivianinja_coin_pack_1",
        "trivianinja_coin_pack_2",
        "trivianinja_coin_pack_3",
        "trivianinja_coin_pack_4",
        "trivianinja_coin_pack_5",
        "trivianinja_spin_pack_1",
        "trivianinja_spin_pack_2",
        "trivianinja_spin_pack_3",
        "trivianinja_spin_pack_4",
        "trivianinja_spin_pack_5",
        "trivianinja_life_recharge",
        "trivianinja_learn_license",
        "trivianinja_exam_license"
    };

    /// <summary>
    /// Returns the field itself rather than a copy, so a caller that writes into the array changes
    /// the table.
    /// </summary>
    public static string[] products{
        get { return productsAndroid;  }
    }

    /// <summary>
    /// The first instance wins. A later one returns early but is not destroyed, and
    /// DontDestroyOnLoad keeps the winner alive across scene loads.
    /// </summary>
    void Start() {
		if(instance != null)
			return;

		instance = this;
		DontDestroyOnLoad(gameObject);

        if (GameConstants.IAP_VERSION == GameConstants.IAP_VERSIONS.REGULAR) {
            IAP.init(GameConstants.GOOGLEPLAY_PUBLIC_KEY);
            GoogleIAB.enableLogging(false);
            m_ableToBuy = true;
            // Requests data for all 13 IDs and stores the result keyed by product ID.
            RequestProduct(products, delegate(Dictionary<string, IAPProduct> productList) { GameConstants.IAP_Products = productList; });
        }
    }

    public void RequestProduct(string[] productIDs, Action<Dictionary<string,IAPProduct>> callback)
    {
        // The same array is passed for both ID parameters. The list is re-keyed by productId, and
        // Dictionary.Add throws if two entries share an ID.
        IAP.requestProductData(productIDs, productIDs, delegate(List<IAPProduct> productList) {

            int productCount = productList.Count;
            Dictionary<string, IAPProduct> tempDict = new Dictionary<string, IAPProduct>();

            for (int i = 0; i < productCount; i++)
                tempDict.Add(productList[i].productId, productList[i]);

            callback(tempDict);
          
        });
    }

    /// <summary>
    /// Single-ID form. The callback is optional and receives the first product returned.
    /// </summary>
    public void RequestProduct(string productID, Action<IAPProduct> callback){

        string[] products = new string[]{ productID };

        IAP.requestProductData(products, products, delegate(List<IAPProduct> productList) {

            if(callback != null)
                callback(productList[0]);
        });
    }

    /// <summary>
    /// Grants the reward for index 11 without contacting the store.
    /// </summary>
    public void TestPurchase(){
        
        Purchased(product(11), 1);
    }

    public void BuyNonConsumableProduct(string productID, InGameProduct product = null)
    {
        SetProduct(product);
        BuyProduct(productID, false);
    }

    public void BuyConsumableProduct(string productID, InGameProduct product){
        
        SetProduct(product);
        BuyProduct(productID);
    }

    /// <summary>
    /// Does nothing while purchasing is disabled. The waiting popup is given 15 seconds, and a
    /// store call is made only for the REGULAR IAP version.
    /// </summary>
    private void BuyProduct(string productID, bool consumable = true)
    {
        if (!m_ableToBuy)
            return;

        GUIPopupManager.GetInstance().ShowWaiting(15f, string.Empty);

        if(GameConstants.IAP_VERSION == GameConstants.IAP_VERSIONS.REGULAR){
            if(consumable)
                IAP.purchaseConsumableProduct(productID, delegate(bool success, string error) {
                    if(success){
                        Purchased(productID, 1);
                    }
                    else if(error.Contains("-1005")){
                        PurchaseCancelled();
                    }
                    else if(error.Contains("Item Already Owned"))
                    {
                        PurchaseAlreadyOwnded();
                    }
                    else{
                        Error("Ocorreu um Erro", error);
                    }
                });
            else
                IAP.purchaseNonconsumableProduct(productID, delegate(bool success, string error)
                {
                    if (success) {
                        Purchased(productID, 1);
                    }
                    else
                    {
                        // A non-consumable failure that carries a null or empty error string is
                        // handled as a success.
                        if (string.IsNullOrEmpty(error)){
                            Purchased(productID, 1);
                        }
                        else if (error.Contains("-1005")){
                            PurchaseCancelled();
                        }
                        else if (error.Contains("Item Already Owned")){
                            PurchaseAlreadyOwnded();
                        }
                        else{
                            Error("Ocorreu um Erro", error);
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Grants the reward again for every stored purchase whose payload is "nonconsume", one popup
    /// each. The callback then runs at once, on the same call.
    /// </summary>
    public void RestoreAllTransactions(Action callback = null)
    {
        int count = IAP.androidPurchasedItems.Count;

        for (int i = 0; i < count; i++)
            if (IAP.androidPurchasedItems[i].developerPayload == "nonconsume"){
                Purchased(IAP.androidPurchasedItems[i].productId, 1);
            }

        if (callback != null)
            callback();
    }

    public void CheckSubscription(string subscriptionID, Action<bool> callback)
    {
        bool activeSub = false;
        // The fetched product is not read. The ownership check runs inside the callback, after the
        // store has answered.
        RequestProduct(subscriptionID, delegate (IAPProduct _product) {

            int count = IAP.androidPurchasedItems.Count;

            for( int i = 0;i < count;i++ )
            {
                GooglePurchase temp = IAP.androidPurchasedItems[i];

                // Active if any stored purchase has payload "nonconsume" and the same product ID.
                if (temp.developerPayload == "nonconsume" && temp.productId == subscriptionID)
                {
                    activeSub = true;
                }
            }

            if (callback != null)
                callback(activeSub);
        });
    }

    /// <summary>
    /// Starts consuming only the first stored purchase with payload "consume", then stops scanning.
    /// The callback runs here only when no such item exists. For example, with items [nonconsume A,
    /// consume B, consume C], only B is consumed and the callback is not called, so the caller must
    /// run this again to reach C.
    /// </summary>
    public void VerifyConsumePendingItems(Action allVerifiedCallback)
    {
        int purchasesCount = IAP.androidPurchasedItems.Count;
        bool allVerified = true;

        for( int i = 0;i < purchasesCount;i++ )
        {
            GooglePurchase item = IAP.androidPurchasedItems[i];

            if(item.developerPayload == "consume")
            {
                IAP.consumeProduct(item.productId, delegate(bool succes, string error) {

                    if(succes){

						// Removes the item so a later call does not consume or reward it again.
						if(IAP.androidPurchasedItems.Contains(item))
							IAP.androidPurchasedItems.Remove(item);

                        Purchased(item.productId, 1);
                    }else{

                    	Error(Localization.Get("IAP_FAIL_TITLE"), Localization.Get("IAP_TRY_AGAIN_LATER"));
                    }
                });

                allVerified = false;
                break;
            }
        }

        if (allVerifiedCallback != null)
            if (allVerified || purchasesCount <= 0)
                allVerifiedCallback();
    }

    public void Enable(bool enable)
    {
        m_ableToBuy = enable;
    }
    				 
    public void Purchased(string productID, int quantity){

        Purchased(productID, quantity, string.Empty, string.Empty);
    }

    /// <summary>
    /// Grants m_product's amounts once. quantity is only checked to be above zero, so 3 grants the
    /// same as 1.
    /// </summary>
    public void Purchased(string productID, int quantity, string orderId, string receipt, string signature = null){
        
        if(quantity > 0)
        {
            // Fallback mapping from ID index to reward. For example, product(2) gives 11000 coins
            // and product(8) gives 100 spins.
            if(m_product == null)
            {
                if(productID == product(0)){
                    m_product = new InGameProduct(0, 1000, 0);
                }

                if(productID == product(1)){
                    m_product = new InGameProduct(0, 5250, 0);
                }

                if(productID == product(2)){
                    m_product = new InGameProduct(0, 11000, 0);
                }

                if(productID == product(3)){
                    m_product = new InGameProduct(0, 24000, 0);
                }

                if(productID == product(4)){
                    m_product = new InGameProduct(0, 75000, 0);
                }

                if(productID == product(5)){
                    m_product = new InGameProduct(3, 0, 0);
                }

                if(productID == product(6)){
                    m_product = new InGameProduct(12, 0, 0);
                }

                if(productID == product(7)){
                    m_product = new InGameProduct(35, 0, 0);
                }

                if(productID == product(8)){
                    m_product = new InGameProduct(100, 0, 0);
                }

                if(productID == product(9)){
                    m_product = new InGameProduct(500, 0, 0);
                }
            }

            // The success popup appears before the amounts are added.
            PopupPurchaseSuccess(Localization.Get("IAP_PRODUCT_SUCCESS_MESSAGE"));

            Profile.instance.AddCoin(m_product.coin);
            Profile.instance.AddGiro(m_product.giro);
            GameConstants.SaveLife(m_product.life);
            // Saves the inventory and PlayerPrefs, then clears m_product so the next purchase
            // starts from the ID mapping again.
            Profile.instance.SaveInventory(true);         
            PlayerPrefs.Save();
            SetProduct();
        }else{
            // Reached only for a quantity of zero or less.
            Error("Erro desconhecido", "esse popup nunca deve aparecer!");
        }
    }
    
	public void PopupPurchaseSuccess(string text){        
        GUIPopupManager.GetInstance().ShowSpritedMessage(text); 
	}

	public void PurchaseCancelled(){
		SetProduct();
		// Hiding the popup removes the waiting popup opened by BuyProduct.
		GUIPopupManager.GetInstance().Hide();
	}
    
    void PurchaseAlreadyOwnded()
    {
        SetProduct();
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("IAP_ALREADY_OWN"), Localization.Get("IAP_FAIL_TITLE"));
    }

	public void Error(string errorTitle, string error){
		SetProduct();
		GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, error, Localization.Get("IAP_FAIL_TITLE"));
	}

	public void RestoreSuccessfull(){
    }

    /// <summary>
    /// Called with no argument, it clears the pending product.
    /// </summary>
    public void SetProduct(InGameProduct product = null){
        m_product = product;
    }
}
