using System.Collections.Generic;
using static GlobalDefination;

// Journey progress as saved under "PJD" (Newtonsoft JSON, written by JourneySystem.getData).
public class JourneySaveData
{
	public int UnlockLevel;
	public int PlayCount;
	public ulong TotalMeter;
	public GameMapLevel JourneyCondition;
	public JourneyLevelLock LevelLock;
	public List<JourneyLevelResultData> ListOfLevels;
	public int CurrentPlayTime;
}
