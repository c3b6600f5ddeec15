using System.Collections.Generic;

/// <summary>
/// Saved card state: amount per card id, every card id ever found, and whether the intro cards are
/// still owed to a player who came from a save made before cards existed.
/// </summary>
public class CardSaveData
{
	public Dictionary<string, int> cards;
	public List<string> found;
	public bool giveFreeCards;
}
