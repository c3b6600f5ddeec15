using System.Collections.Generic;
using static GlobalDefination;

// One-off gold gifts ("PFG"): the kinds already given, and the Facebook friend count.
public class FreeGoldData
{
	public int facebookFriendCount;
	public List<FreeGoldType> given = new List<FreeGoldType>();
}
