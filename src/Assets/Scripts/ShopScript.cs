/*
 * Shop window that shows store prices for five coin and five spin products, live coin and giro
 * counters, and purchase buttons. Start installs the back button handler, fills the labels and
 * keeps the check-transactions button only if an Android purchase carries a "consume" payload.
 * Each public Buy button maps to an index in Buy. Options 0 to 9 go through IAPManager, while the
 * last spin option is paid with in-game coins. CloseShop starts the fade-out, and FinishFade
 * passes on the back button and destroys the GUI.
 */
using UnityEngine;

public class ShopScript : GUIScript
{
    public UILabel[] m_coinPrices, m_spinPrices;
    public UILabel m_coinsCounter, m_spinCounter;
    public GameObject m_checkTransactions;

    BackButtonHandler.ButtonFunction lastBackFunction;

    void Start()
    {
        SetBackButton();
        UpdateLabelByConstant();

        // The flag named notfound becomes true when any purchase's developer payload is "consume".
        // When no purchase has that payload, the check-transactions button is destroyed.
        int google_purchased_Items_Count = IAP.androidPurchasedItems.Count;
        bool notfound = false;
        for (int i = 0; i < google_purchased_Items_Count; i++)
        {
            GooglePurchase curData = IAP.androidPurchasedItems[i]
           ; if (curData.developerPayload == "consume")
            {
                notfound = true;
            }
        }

        if (!notfound)
        {
            Destroy(m_checkTransactions);
        }
    }

    void Update()
    {
        UpdateGUIScript();

        // Rewritten every frame, so the counters follow purchases without any event.
        m_coinsCounter.text = GameConstants.coins.ToString();
        m_spinCounter.text = GameConstants.giros.ToString();
    }

    /// <summary>
    /// Prices are shown only for products present in GameConstants.IAP_Products, using {0:C}, the
    /// current culture's currency format; labels for missing products keep their existing text.
    /// </summary>
    public override void UpdateLabelByConstant()
    {

        if (GameConstants.IAP_Products.ContainsKey(IAPManager.product((int)IAPManager.Spin_CoinPriceID.OPTION_1)))
            m_labelUpdatableByConstants[0].text = string.Format("{0:C}", GameConstants.IAP_Products[IAPManager.product((int)IAPManager.Spin_CoinPriceID.OPTION_1)].price);

        TryToSetPrice(0, 0, IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_1));
        TryToSetPrice(0, 1, IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_2));
        TryToSetPrice(0, 2, IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_3));
        TryToSetPrice(0, 3, IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_4));
        TryToSetPrice(0, 4, IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_5));

        TryToSetPrice(1, 0, IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_1));
        TryToSetPrice(1, 1, IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_2));
        TryToSetPrice(1, 2, IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_3));
        TryToSetPrice(1, 3, IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_4));
        TryToSetPrice(1, 4, IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_5));

        // The sixth spin option is priced in coins. This is the same 1100 that Buy charges for
        // option 10, so the two values must change together.
        m_spinPrices[5].text = 1100 + string.Empty;

        m_labelUpdatableByConstants[1].text = Localization.Get("SHOP_TITLE");
        m_labelUpdatableByConstants[2].text = Localization.Get("SHOP_MESSAGE");

        m_labelUpdatableByConstants[3].text = Localization.Get("SPIN");
        m_labelUpdatableByConstants[4].text = Localization.Get("SPIN");
        m_labelUpdatableByConstants[5].text = Localization.Get("SPIN");
        m_labelUpdatableByConstants[6].text = Localization.Get("SPIN");
        m_labelUpdatableByConstants[7].text = Localization.Get("SPIN");

        m_labelUpdatableByConstants[8].text = Localization.Get("COINS");
        m_labelUpdatableByConstants[9].text = Localization.Get("COINS");
        m_labelUpdatableByConstants[10].text = Localization.Get("COINS");
        m_labelUpdatableByConstants[11].text = Localization.Get("COINS");
        m_labelUpdatableByConstants[12].text = Localization.Get("COINS");
        m_labelUpdatableByConstants[13].text = Localization.Get("COINS");

        m_labelUpdatableByConstants[14].text = Localization.Get("SPIN");
        m_labelUpdatableByConstants[15].text = Localization.Get("SPIN");
    }

    /// <summary>
    /// type 0 writes into m_coinPrices and type 1 into m_spinPrices; any other type does nothing.
    /// index must be within the chosen array.
    /// </summary>
    void TryToSetPrice(int type, int index, string key)
    {

        if (GameConstants.IAP_Products.ContainsKey(key))
        {

            switch (type)
            {
                case 0:
                    m_coinPrices[index].text = string.Format("{0:C}", GameConstants.IAP_Products[key].price);
                    break;
                case 1:
                    m_spinPrices[index].text = string.Format("{0:C}", GameConstants.IAP_Products[key].price);
                    break;
            }

        }

    }

    public void ShowHelpGUI()
    {
        BackButtonHandler.instance.ResetButtonFunction();
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Help, true);
    }

    /// <summary>
    /// Shows a waiting popup and asks IAPManager to consume pending items. When that callback runs,
    /// it shows a fixed message whose callback destroys the check-transactions button.
    /// </summary>
    public void CheckPurchases()
    {

        GUIPopupManager.GetInstance().ShowWaiting(20f, string.Empty);

        IAPManager.instance.VerifyConsumePendingItems(() =>
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, "Todos os itens pendentes foram creditados.", "Sem itens pendentes!",
            () =>
            {
                Destroy(m_checkTransactions);
            });
        });
    }

    /// <summary>
    /// Coin buttons map to Buy options 0 to 4 and spin buttons to options 5 to 10.
    /// </summary>
    public void BuyCoin0()
    {
        Buy(0);
    }

    public void BuyCoin1()
    {
        Buy(1);
    }

    public void BuyCoin2()
    {
        Buy(2);
    }

    public void BuyCoin3()
    {
        Buy(3);
    }

    public void BuyCoin4()
    {
        Buy(4);
    }

    public void BuySpin0()
    {
        Buy(5);
    }

    public void BuySpin1()
    {
        Buy(6);
    }

    public void BuySpin2()
    {
        Buy(7);
    }

    public void BuySpin3()
    {
        Buy(8);
    }

    public void BuySpin4()
    {
        Buy(9);
    }

    public void BuySpin5()
    {
        Buy(10);
    }
    /// <summary>
    /// Options 0 to 9 start a store purchase of the matching product with an InGameProduct. Coin
    /// options pass a nonzero second argument, from 1000 to 70000, and spin options a nonzero first
    /// argument, from 3 to 500. Option 10 instead calls ChargeCoin for 1100 and, if that returns
    /// true, AddGiro with 3; otherwise the no-coin popup opens.
    /// </summary>
    void Buy(int curOptions)
    {

        switch (curOptions)
        {
            case 0:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_1), new IAPManager.InGameProduct(0, 1000, 0));
                break;
            case 1:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_2), new IAPManager.InGameProduct(0, 5250, 0));
                break;
            case 2:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_3), new IAPManager.InGameProduct(0, 11000, 0));
                break;
            case 3:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_4), new IAPManager.InGameProduct(0, 24000, 0));
                break;
            case 4:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_CoinPriceID.COIN_OPTION_5), new IAPManager.InGameProduct(0, 70000, 0));
                break;
            case 5:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_1), new IAPManager.InGameProduct(3, 0, 0));
                break;
            case 6:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_2), new IAPManager.InGameProduct(12, 0, 0));
                break;
            case 7:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_3), new IAPManager.InGameProduct(35, 0, 0));
                break;
            case 8:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_4), new IAPManager.InGameProduct(100, 0, 0));
                break;
            case 9:
                IAPManager.instance.BuyConsumableProduct(IAPManager.product((int)IAPManager.Short_SpinPriceID.SPIN_OPTION_5), new IAPManager.InGameProduct(500, 0, 0));
                break;
            case 10:

                if (Profile.instance.ChargeCoin(1100, false))
                {
                    Profile.instance.AddGiro(3, true);
                }
                else
                {
                    // The popup is created, its type is set, and only then is it shown, so the
                    // type is in place before it appears.
                    CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false);
                    ((PopupNoCoinScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.BUTTON_COIN;
                    CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
                }

                break;
        }
    }

    /// <summary>
    /// Saves the active handler if there is one, then points the back button at CloseShop.
    /// </summary>
    public void SetBackButton()
    {
        if (BackButtonHandler.instance.FunctionToCall != null)
            lastBackFunction = BackButtonHandler.instance.FunctionToCall;

        BackButtonHandler.instance.SetButtonFunction(CloseShop);
    }

    /// <summary>
    /// The main menu is reinitialized before the fade check, so this runs even when the close is
    /// ignored during a fade. The Perfil refresh and the close itself run only outside a fade.
    /// </summary>
    public void CloseShop()
    {
        if (CurGUIManager.GetGUI((int)GUIManager.GUIType.MainMenu) != null)
            ((MainMenuScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference).ReinitGUI();

        if (IsFadeIn || IsFadeOut)
            return;

        BackButtonHandler.instance.ResetButtonFunction();

        if (CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
            ((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Shop, true);

    }
    /// <summary>
    /// After a fade-out, the back button goes to the Perfil GUI if present, otherwise to the saved
    /// handler, and then the shop GUI is destroyed.
    /// </summary>
    public override void FinishFade()
    {

        if (IsFadeIn)
        {
            IsShow = true;
            IsFadeIn = false;
        }

        if (IsFadeOut)
        {
            IsShow = false;
            IsFadeOut = false;
            if (CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil))
                CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference.GetComponent<PerfilScript>().SetBackButton();
            else if (lastBackFunction != null)
                BackButtonHandler.instance.SetButtonFunction(lastBackFunction);
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Shop);
        }


    }
}
