/// <summary>
/// The power item a zone's completed collection gives: its animation clip name.
/// </summary>
public class PowerItemData
{
	public string ani_name;
}
