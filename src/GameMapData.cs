using static GlobalDefination;

// One zone's state ("GMAPSD" holds a list): unlock level, games played there and the best score.
public class GameMapData
{
	public GameMap Map;
	public GameMapLevel MapLevel;
	public int PlayCount;
	public long HighestScore;

	public GameMapData() {
	}

	// Saves before 2.3.0 lose their best scores (2.0.1 to 2.2.0 clear them), so these keep the rest.
	public GameMapData(GameMapDataV124 _old) {
		Map = _old.Map;
		MapLevel = _old.MapLevel;
		PlayCount = _old.PlayCount;
	}

	public GameMapData(GameMapDataV200 _old) {
		Map = _old.Map;
		MapLevel = _old.MapLevel;
		PlayCount = _old.PlayCount;
	}

	public void clearHighestScore() {
		HighestScore = 0;
	}
}
