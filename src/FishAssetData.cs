/// <summary>
/// Per-card fish state that the collection grid builds from zone data and saved kills.
/// </summary>
public class FishAssetData
{
    public GlobalDefination.GameMap map { get; set; }
    public string name { get; set; }
    public string spriteName { get; set; }
    public int type { get; set; }
    public bool locked { get; set; }
    public int numKill { get; set; }
    public int starCount { get; set; }
}
