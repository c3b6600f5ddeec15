// One tutorial step and whether the player has yet to reach it ("TSD" holds a list of these).
public class TutorialData
{
	public TutorialSystem.TutorialStep Step;
	public bool IsLocked;
}
