using System.Collections.Generic;

/// <summary>
/// Fish kills per zone ("FCSD"): zone name (GameMap.ToString()) -> fish sprite name -> kills and stars.
/// A fish appears once it has been killed.
/// </summary>
public class FishCollectionData
{
	public Dictionary<string, Dictionary<string, FishCollection>> Maps = new Dictionary<string, Dictionary<string, FishCollection>>();

	// Saves up to 3.1.0 kept kills only; they keep their kills and start with no stars.
	public void Migrate(FishCollectionDataV310 _old) {
		Maps = new Dictionary<string, Dictionary<string, FishCollection>>();
		foreach(KeyValuePair<string, Dictionary<string, int>> _map in _old.Maps) {
			Dictionary<string, FishCollection> _fishes = new Dictionary<string, FishCollection>();
			foreach(KeyValuePair<string, int> _fish in _map.Value) {
				_fishes.Add(_fish.Key, new FishCollection() { Kill = _fish.Value, Star = 0 });
			}
			Maps.Add(_map.Key, _fishes);
		}
	}
}
