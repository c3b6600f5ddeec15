using UnityEngine;

/// <summary>
/// Prefabs the code instantiates by hand; set by Resources/PrefabManager.prefab.
/// </summary>
public class PrefabManager : MonoSingleton<PrefabManager>
{
	public GameObject m_uiBlockLayer;
	public GameObject m_readyCounter;
}
