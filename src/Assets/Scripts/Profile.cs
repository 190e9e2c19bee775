// The main user's inventory: coins, spins (giros) and lives, kept in GameConstants and on the Parse user.
// One for the whole game, made with the class (no scene object creates it).
public class Profile
{
	public static Profile instance = new Profile();

	public static int START_COINS = 300;
	public static int START_GIROS = 3;

	private bool m_changed;

	public void LoadInventory()
	{
		User user = GameConstants.mainUser;
		if (user == null || user.parseUser == null || !user.parseUser.ContainsKey(User.FIELD_COINS))
		{
			// a player without an inventory yet (first Facebook login) starts with a new one
			ResetInventory();
			SaveInventory(true);
			return;
		}
		GameConstants.coins = user.GetValue(User.FIELD_COINS, 0);
		GameConstants.giros = user.GetValue(User.FIELD_GIROS, 0);
		GameConstants.life = user.GetValue(User.FIELD_LIFE, GameConstants.maxLife);
		GameConstants.lifeTimer = user.GetValue(User.FIELD_LIFE_TIMER, GameConstants.emptyDate);
	}

	// A new player's starting inventory.
	public void ResetInventory()
	{
		GameConstants.coins = START_COINS;
		GameConstants.giros = START_GIROS;
		GameConstants.life = GameConstants.maxLife;
		GameConstants.lifeTimer = GameConstants.emptyDate;
		Changed();
	}

	public void SaveInventory(bool force = false)
	{
		User user = GameConstants.mainUser;
		if (user == null || user.parseUser == null)
			return;
		Write(user);
		if (force || m_changed)
		{
			m_changed = false;
			user.parseUser.SaveAsync();
		}
	}

	public void AddCoin(int amount, bool save = true)
	{
		GameConstants.coins += amount;
		Changed();
		if (save)
			SaveInventory();
	}

	public void AddGiro(int amount, bool save = false)
	{
		GameConstants.giros += amount;
		Changed();
		if (save)
			SaveInventory();
	}

	// false (nothing charged) when there are not enough coins
	public bool ChargeCoin(int amount, bool save = true)
	{
		if (GameConstants.coins < amount)
			return false;
		AddCoin(-amount, save);
		return true;
	}

	public bool ChargeGiro(int amount, bool save = true)
	{
		if (GameConstants.giros < amount)
			return false;
		AddGiro(-amount, save);
		return true;
	}

	private void Changed()
	{
		m_changed = true;
		if (GameConstants.mainUser != null && GameConstants.mainUser.parseUser != null)
			Write(GameConstants.mainUser);
	}

	private void Write(User user)
	{
		user.parseUser[User.FIELD_COINS] = GameConstants.coins;
		user.parseUser[User.FIELD_GIROS] = GameConstants.giros;
		user.parseUser[User.FIELD_LIFE] = GameConstants.life;
		user.parseUser[User.FIELD_LIFE_TIMER] = GameConstants.lifeTimer;
	}
}
