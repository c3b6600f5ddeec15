/*
 * On trigger contact with any creature that is not an ITEM, calls Dead(true) on it. Only when that
 * returns true does it pass the creature to m_OnDestroyingWithCollideCreature and, if
 * m_destroyOnCollide is set, deactivate or destroy its own object according to
 * m_destroyIsDeactivate.
 */
using System;
using UnityEngine;

public class ApplyDamage : MonoBehaviour
{
	public Action<FishCreature> m_OnDestroyingWithCollideCreature;
	public bool m_destroyOnCollide = false;
	public bool m_destroyIsDeactivate = false;
	
	private void OnTriggerEnter(Collider collider)
	{
		FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
		if(fish != null)
		{
			if(fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
				return;
			if(fish.m_fishCreature.Dead(true))
			{
				// return the creature
				if(m_OnDestroyingWithCollideCreature != null)
					m_OnDestroyingWithCollideCreature(fish.m_fishCreature);
				if(m_destroyOnCollide)
				{
					if(m_destroyIsDeactivate)
						gameObject.SetActive(false);
					else
						Destroy(gameObject);
				}
			}
		}
	}
}
