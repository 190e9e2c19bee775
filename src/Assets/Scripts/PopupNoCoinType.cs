// What PopupNoCoinScript offers: coins or spins, after a refused power-up (BUTTON_*) or on its own.
public enum PopupNoCoinType { COIN, SPIN, BUTTON_COIN, BUTTON_SPIN }
