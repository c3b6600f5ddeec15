using UnityEngine;

/// <summary>
/// The reward drawers under a finished daily quest; Init shows as many drawers as the type says.
/// </summary>
public class MissionDrawerController : MonoBehaviour {
	public enum DrawerType { FOUR = 4 }

	public GameObject[] m_drawers;

	public void Init(DrawerType _type) {
		gameObject.SetActive(true);
		for(int i = 0; i < m_drawers.Length; i++)
			m_drawers[i].SetActive(i < (int)_type);
	}
}
