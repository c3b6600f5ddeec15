using static GlobalDefination;

// One weapon (mine) and its level. A class: GameSystem changes the level through the list indexer.
public class MineData
{
	public PowerType Type;
	public PowerLevel Level;
}
