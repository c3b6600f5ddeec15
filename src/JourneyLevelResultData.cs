using System;
using static GlobalDefination;

/// <summary>
/// Saved result of one journey level. BestDepth starts at int.MaxValue because a smaller depth is the
/// better one (JourneySystem.checkBestDepth keeps the smaller), so the first depth sets a record.
/// </summary>
public class JourneyLevelResultData
{
	public int Level;
	public BestScoreStruct BestScore;
	public int Star;
	public int BestDepth = int.MaxValue;

	public JourneyLevelResultData() {
	}

	public JourneyLevelResultData(int _level) {
		Level = _level;
	}

	// A score only replaces a strictly lower best.
	public bool checkBestScore(PowerType _weapon, long _score, string[] _cards) {
		if(BestScore != null && BestScore.score >= _score) {
			return false;
		}
		BestScore = new BestScoreStruct() { score = _score, weapon = _weapon, cards = _cards, date = DateTime.Now.ToString("yyyy/MM/dd") };
		return true;
	}
}
