using static GlobalDefination;

// "USD" as saved by 0.9.0; read only to convert an old save.
public class UtilityDataV090
{
	public PowerLevel EngineLevel;
	public PowerLevel BurstTankLevel;
	public PowerLevel FlashLightLevel;
}
