using static GlobalDefination;

// Levels of the three shop utilities, saved under "USD".
public class UtilityData
{
	public PowerLevel EngineLevel;
	public PowerLevel BurstTankLevel;
	public PowerLevel FlashLightLevel;
}
