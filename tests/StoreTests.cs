// Shop, no lives, no coins / no spins, promo code, free coins and ads; played through the scenes (Game: StartTests.cs).
// Billing always answers unpaid and the promo-code server refuses: nothing is ever granted.
using System.Collections.Generic;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

public class StoreTests
{
	// A new player at the main menu (the day's send-spins screen answered); with bob to play against when asked.
	static void SignedUp(bool withRival = false)
	{
		Game.Fresh();
		if (withRival) Game.StoredUser("bob@example.com", 0);
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp("ana@example.com");
		Game.Do("click GUIPopupManager.CancelAction");
	}

	static int Stored(string field)
	{
		User stored = new User();
		Game.Run(stored.Login(GameConstants.mainUser.Username, "secret1", r => Assert.True(r.sucess)));
		return stored.GetValue(field, -1);
	}

	// A purchase answered unpaid: the store's refusal shown, then dismissed.
	static void Refused(string click)
	{
		string s = Game.Do(click);
		Assert.Contains("Title[0]: " + Localization.Get("IAP_FAIL_TITLE"), s);
		Assert.Contains("payment was not made", s);
		Game.Do("click GUIPopupManager.Action");
	}

	// A quick game against bob, up to the category the roulette gave.
	static string QuickGameCategory()
	{
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame", "click SelectOpponentScript.RandomOpponent", "click RouletteScript.RollRoulette");
		return Game.Do("wait 6");
	}

	[Fact]
	public void ShopRefusesPacksSells3SpinsFor1100CoinsAndChecksPendingPurchases()
	{
		SignedUp();
		string s = Game.Do("click MainMenuScript.GoToShop");
		Assert.Contains("m_spinPrices[5]: 1100", s);
		Assert.Contains("m_coinsCounter: " + Profile.START_COINS, s);
		Refused("click ShopScript.BuyCoin0");
		Refused("click ShopScript.BuySpin4");
		Assert.Equal(Profile.START_COINS, Stored(User.FIELD_COINS));
		Assert.Equal(Profile.START_GIROS, Stored(User.FIELD_GIROS));

		s = Game.Do("click ShopScript.BuySpin5"); // not enough coins
		Assert.Contains("== 22 Popup_NoCoin", s);
		Assert.Contains("m_spinCounter: " + Profile.START_GIROS, s);
		Game.Do("click PopupNoCoinScript.CloseGUI");

		Profile.instance.AddCoin(1100 - Profile.START_COINS + 5);
		s = Game.Do("click ShopScript.BuySpin5");
		Assert.DoesNotContain("== 22 Popup_NoCoin", s);
		Assert.Contains("m_coinsCounter: 5\n", s);
		Assert.Contains("m_spinCounter: " + (Profile.START_GIROS + 3), s);
		Assert.Equal(Profile.START_GIROS + 3, Stored(User.FIELD_GIROS));

		Assert.DoesNotContain("ShopScript.CheckPurchases", s); // the store holds nothing bought: no pending purchases to check
		Assert.DoesNotContain("== 19 Shop", Game.Do("click ShopScript.CloseShop"));
	}

	[Fact]
	public void NoLifePopupCountsDownGivesOneLifeBackOnTimeAndRefusesTheRefill()
	{
		SignedUp();
		GameConstants.life = 0;
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow.AddMinutes(-10);
		string s = Game.Do("click MainMenuScript.RechargeLife");
		Assert.Contains("== 23 Popup_NoLife", s);
		Assert.Contains(Localization.Get("MAINMENU_NO_LIFE_INFO_1") + (GameConstants.lifeRefreshMinutes - 11).ToString("00") + ":", s);
		Refused("click PopupNoLifeScript.BuyLife");
		Assert.Equal(0, GameConstants.life);

		Game.Do("click MainMenuScript.RechargeLife");
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow.AddMinutes(-GameConstants.lifeRefreshMinutes - 1);
		s = Game.Do("wait 1");
		Assert.DoesNotContain("== 23 Popup_NoLife", s);
		Assert.Contains("m_powerUpsLabels[2]: 1\n", s);
		Assert.Equal(1, Stored(User.FIELD_LIFE));
	}

	[Fact]
	public void NoSpinAndNoCoinPopupsShowTheirTextsAndRefusePacks()
	{
		SignedUp(true);
		QuickGameCategory();
		GameConstants.giros = 0; // the spins are spent
		string s = Game.Do("click CategoryScript.GoToRoulette");
		Assert.Contains("== 22 Popup_NoCoin", s);
		Assert.Contains(Localization.Get("POPUP_NO_SPIN_TITLE"), s);
		Assert.Contains(Localization.Get("POPUP_NO_SPIN_MESSAGE"), s);
		Refused("click PopupNoCoinScript.BuySpin1");
		Assert.Equal(0, GameConstants.giros);
		Game.Do("click PopupNoCoinScript.CloseGUI", "click CategoryScript.GoToInGame", "click PopupPowerupScript.CloseGUI");

		GameConstants.coins = 100;
		s = Game.Do("click FastGameManager.EliminateTwoAnswersPowerUp");
		Assert.Contains(Localization.Get("POPUP_NO_COINS_TITLE"), s);
		Assert.Contains(Localization.Get("POPUP_NO_COINS_MESSAGE"), s);
		Refused("click PopupNoCoinScript.BuyCoins1");
		Assert.Equal(100, GameConstants.coins);
	}

	[Fact]
	public void PromoCodeEmptyGivesItsMessageAndACodeIsRefused()
	{
		SignedUp();
		Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToPromotionalCode");
		Assert.Contains("Message[0]: " + Localization.Get("POPUP_ERROR_PROMOTIONAL_CODE_MESSAGE"), Game.Do("click PopupPromotialCodeScript.SendCode"));
		Game.Do("click GUIPopupManager.Action", "click PopupPromotialCodeScript.ClearInput", "type PopupPromotialCodeScript.m_labelUpdatableByConstants[3] FREE2024");
		string s = Game.Do("click PopupPromotialCodeScript.SendCode");
		Assert.Contains("Title[0]: " + Localization.Get("PROMOTIONAL_CODE_FAIL_TITLE"), s);
		Assert.Contains("Message[0]: " + Localization.Get("PROMOTIONAL_CODE_FAIL_MESSAGE"), s);
		Assert.False(GameConstants.codeMessage.Resultado);
		Assert.False(GameConstants.SUBSCRIPTION_ESTUDO || GameConstants.SUBSCRIPTION_SIMULADO);
		Assert.False(PlayerPrefs.HasKey(GameConstants.mainUser.Username + "_PP_PromotionalCode"));
	}

	[Fact]
	public void RewardVideoGivesItsCoinsAndAnInterstitialShowsFromTheSecondGame()
	{
		SignedUp(true);
		string s = Game.Do("click MainMenuScript.FreeCoins");
		Assert.Contains(string.Format(Localization.Get("REWARD_VIDEO_MESSAGE"), GameConstants.VIDEO_REWARD), s);
		s = Game.Do("click GUIPopupManager.Action");
		Assert.Contains(string.Format(Localization.Get("REWARD_VIDEO_SUCCESS"), GameConstants.VIDEO_REWARD), s);
		Assert.Equal(Profile.START_COINS + GameConstants.VIDEO_REWARD, Stored(User.FIELD_COINS));
		Game.Do("click GUIPopupManager.Action");

		List<string> interstitial = new List<string>();
		HZInterstitialAd.setDisplayListener((state, tag) => interstitial.Add(state));
		for (int game = 1; game <= 2; game++)
		{
			QuickGameCategory();
			if (Game.Do("click CategoryScript.GoToInGame").Contains("== 21 Popup_PowerUp"))
				Game.Do("click PopupPowerupScript.CloseGUI");
			Assert.Contains("== 0 MainMenu", Game.Do("click InGameScript.ReturnMainMenu"));
			Assert.Equal(game == 1 ? 0 : 1, interstitial.Count(st => st == "show"));
		}
	}
}
