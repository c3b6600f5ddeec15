// Holds the achievement progress that the save carries. Init creates the one instance.
public class AchievementSystem
{
	public static AchievementSystem Instance { get; private set; }

	protected AchievementSaveData[] m_saveData = new AchievementSaveData[0];

	public static void Init() {
		if(Instance == null) {
			Instance = new AchievementSystem();
		}
	}

	public AchievementSaveData[] getSaveData() {
		return m_saveData;
	}

	public void setSaveData(AchievementSaveData[] _data) {
		m_saveData = _data;
	}
}
