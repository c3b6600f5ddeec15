// Progress of one achievement ("ASD" holds an array of these).
public class AchievementSaveData
{
	public string id;
	public int value;
}
