using static GlobalDefination;

// "GMAPSD" entry as saved by 2.0.0; read only to convert.
public class GameMapDataV200
{
	public GameMap Map;
	public GameMapLevel MapLevel;
	public int PlayCount;
	public long HighestScore;
}
