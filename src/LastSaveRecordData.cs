using static GlobalDefination;

// The zone and weapon last played ("GLRD"); loading puts them back on GameSystem.
public class LastSaveRecordData
{
	public GameMap LastGameMapPlayed;
	public PowerType LastPowerTypePlayed;
}
