/// <summary>
/// Card save of versions 2.0.x: card ids and their amounts side by side.
/// </summary>
public class CardSaveDataV210
{
	public string[] ids;
	public int[] amounts;
}
