using static GlobalDefination;

// "GMAPSD" entry as saved up to 1.2.4 (int score); read only to convert.
public class GameMapDataV124
{
	public GameMap Map;
	public GameMapLevel MapLevel;
	public int PlayCount;
	public int HighestScore;
}
