// The screen indexes of GUIManager (GUIManager.GUIType) under the other names the scripts use.
public static class Enums
{
	// passed to GUIManager's int parameters without a cast
	public static class GUI
	{
		public const int MAINMENU = 0, MATCH = 1, OPTIONS = 9, PROFILE = 13, HELP = 14, PROFILE_PLAYER = 15, SHOP = 19,
			SEND_GIROS = 20, POWERUP = 21, NO_COIN_POPUP = 22, NO_LIFE_POPUP = 23, PROMOTIONAL_CODE = 24, ACHIEVEMENTS = 25, RANKING = 26;
	}
}

public enum GUIsIDs { MAIN_MENU_GUI = 0, MATCH_MENU_GUI = 7, PERFIL_GUI = 13, PROFILE_PLAYER_GUI = 15, LOJA_GUI = 19 }

public enum StoreIDs { PROMO_SEND = 20, NOCOIN_POPUP = 22, MENUPROMO = 23 }

public enum GUIPopupType { popup_loading = 1, popup_achievment = 4, popup_powerup = 21, popup_nocoin = 22 }
