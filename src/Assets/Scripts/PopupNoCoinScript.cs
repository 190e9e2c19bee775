/*
 * Offers packs to buy when the player runs out of coins or spins. Start fills six price labels
 * from the IAP product table and OnEnable shows one of three containers chosen by the popup type.
 * The type setter refreshes the title and message. SetBackButton saves the back-button function it
 * displaces, and FinishFade puts it back after the fade-out.
 */
using UnityEngine;

public class PopupNoCoinScript : GUIScript {

    public UILabel[] m_coinPrices;

	/// <summary>
	/// The handler that was active before this popup took the back button.
	/// </summary>
	private BackButtonHandler.ButtonFunction lastBackFunction;

    public GameObject[] m_containerList;

    private PopupNoCoinType m_type;
    public PopupNoCoinType type {
        // The texts refresh at once, but the container is chosen only in OnEnable, so the type
        // needs setting before the object is enabled.
        set{
            m_type = value;
            UpdateLabelByConstant();
        }

        get{
            return m_type;
        }
    }
	
	// Use this for initialization
	void Start () {

        // Label slots 0 to 2 take products 0 to 2 and slots 3 to 5 take products 5 to 7, the same
        // product indices the buy methods use.
        TryToSetPrice(0, IAPManager.product(0));
        TryToSetPrice(1, IAPManager.product(1));
        TryToSetPrice(2, IAPManager.product(2));

        TryToSetPrice(3, IAPManager.product(5));
        TryToSetPrice(4, IAPManager.product(6));
        TryToSetPrice(5, IAPManager.product(7));

	    UpdateLabelByConstant();
	}

	public override void UpdateLabelByConstant () {
        // COIN and BUTTON_COIN use the coin texts; every other type uses the spin texts.
        bool isCoin = m_type == PopupNoCoinType.COIN || m_type == PopupNoCoinType.BUTTON_COIN;

        m_labelUpdatableByConstants[0].text = Localization.Get(isCoin ? "POPUP_NO_COINS_TITLE" : "POPUP_NO_SPIN_TITLE");
        m_labelUpdatableByConstants[1].text = Localization.Get(isCoin ? "POPUP_NO_COINS_MESSAGE" : "POPUP_NO_SPIN_MESSAGE");
	}

    /// <summary>
    /// A label whose product key is absent from IAP_Products keeps its current text; otherwise the
    /// price is written with the current culture's currency format.
    /// </summary>
    private void TryToSetPrice(int index, string key){

        if( GameConstants.IAP_Products.ContainsKey(key) ){
            m_coinPrices[index].text = string.Format( "{0:C}", GameConstants.IAP_Products[key].price );    
        }
        
    }
	
	// Update is called once per frame
	void Update () {
        UpdateGUIScript();
	}

    void OnEnable(){
        // All three containers are hidden first so exactly one matching case turns one back on;
        // both BUTTON types share container 0.
        m_containerList[0].SetActive(false);
        m_containerList[1].SetActive(false);
        m_containerList[2].SetActive(false);

        switch(m_type){
            case PopupNoCoinType.BUTTON_COIN:
                m_containerList[0].SetActive(true);
                break;
            case PopupNoCoinType.BUTTON_SPIN:
                m_containerList[0].SetActive(true);
                break;
            case PopupNoCoinType.COIN:
                m_containerList[1].SetActive(true);
                break;
            case PopupNoCoinType.SPIN:
                m_containerList[2].SetActive(true);
                break;
        }
    }

	public void CloseGUI () {
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
	}
	
	public override void FinishFade (){
		if ( IsFadeIn ){
            
            IsShow = true;
            IsFadeIn = false;

            SetBackButton();
		}
		
		if( IsFadeOut ){	

            IsShow = false;
            IsFadeOut = false;

            BackButtonHandler.instance.SetButtonFunction( lastBackFunction );
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Popup_NoCoin);
		}
	}

    public void SetBackButton () {

        // The earlier function is kept only when one is set, so a null handler never overwrites a
        // saved one.
        if ( BackButtonHandler.instance.FunctionToCall != null ){
            lastBackFunction = BackButtonHandler.instance.FunctionToCall;	
        }

		BackButtonHandler.instance.SetButtonFunction( CloseGUI );
	}
	
	public void BuyCoins1 () {
        // Coin packs put their quantity in the second InGameProduct argument; the spin packs below
        // use the first.
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(0), new IAPManager.InGameProduct(0,1000,0) );
	}
	
	public void BuyCoins2 () {
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(1), new IAPManager.InGameProduct(0,5250,0) );
	}
	
	public void BuyCoins3 () {
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(2), new IAPManager.InGameProduct(0,11000,0) );
	}
	
    public void BuySpin1 () {
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(5), new IAPManager.InGameProduct(3,0,0) );
    }
    
    public void BuySpin2 () {
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(6), new IAPManager.InGameProduct(12,0,0) );
    }
    
    public void BuySpin3 () {
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(7), new IAPManager.InGameProduct(35,0,0));
    }
    
}
