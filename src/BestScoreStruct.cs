using static GlobalDefination;

// A best score with the weapon, the cards in use and the date it was set. A class: null means no score yet.
public class BestScoreStruct
{
	public long score;
	public PowerType weapon;
	public string date;
	public string[] cards;
}
