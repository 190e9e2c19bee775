using System;

// The time the life timers run on (no time server: this machine's clock, in UTC). One for the whole game.
public class ServerDateTime
{
	public static ServerDateTime instance = new ServerDateTime();

	public DateTime UtcNow { get { return DateTime.UtcNow; } }
}
