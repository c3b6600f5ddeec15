using System.Collections.Generic;

// "FCSD" as saved up to 3.1.0: zone name -> fish sprite name -> kills (no stars). Read only to convert.
public class FishCollectionDataV310
{
	public Dictionary<string, Dictionary<string, int>> Maps = new Dictionary<string, Dictionary<string, int>>();
}
