// One Parse server entry of the parseSettings asset, picked by name (ParseSetting.CurrentServerSet).
[System.Serializable]
public class ParseServerSet
{
	public string name;
	public string server;
	public string appId;
	public string dotNetKey;
}
