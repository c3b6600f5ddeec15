using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools effect objects by prefab: an inactive copy is handed out again, else a new one is made.
/// Copies destroyed by a scene change are dropped.
/// </summary>
public static class CFX_SpawnSystem
{
	private static Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject _prefab, bool _activateObject = true) {
		List<GameObject> _pool;
		if(!m_pools.TryGetValue(_prefab, out _pool)) {
			_pool = new List<GameObject>();
			m_pools[_prefab] = _pool;
		}
		_pool.RemoveAll(go => go == null);
		GameObject _copy = _pool.Find(go => !go.activeSelf);
		if(_copy == null) {
			_copy = Object.Instantiate(_prefab);
			_pool.Add(_copy);
		}
		_copy.SetActive(_activateObject);
		return _copy;
	}
}
