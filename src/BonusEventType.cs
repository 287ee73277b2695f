/// <summary>
/// Kinds of time-limited bonus event; the number is the "type" the server sends.
/// </summary>
public enum BonusEventType
{
	FUEL_NORMAL = 1,
	FUEL_RARE = 2,
	FUEL_UNIQUE = 3,
	EXPLORE_GOLD = 4,
}
