/*
 * When its trigger meets a creature whose identity is OBSTACLE, calls Dead(true) on it and then
 * deactivates or destroys its own object, depending on m_deactivate.
 */
using UnityEngine;

public class DestroyOnCollideObstacle : MonoBehaviour
{
	public bool m_deactivate = false;
	
	private void OnTriggerEnter(Collider collider)
	{
		FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
		if(fish != null)
		{
			if(fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.OBSTACLE)
			{
				fish.m_fishCreature.Dead(true);
				// destroy the parent
				if(m_deactivate)
					gameObject.SetActive(false);
				else
					Destroy(gameObject);
			}
		}
	}
}
