using System;
using UnityEngine;

/// <summary>
/// A creature in the zone: a fish, an item or an obstacle (m_identityObj). Dead kills it once.
/// </summary>
public class FishCreature : MonoBehaviour {
	[Serializable]
	public class IdentityObj {
		public ObjectIdentity Identity;
	}

	public IdentityObj m_identityObj = new IdentityObj();

	protected bool m_isDead;

	// A pooled creature is alive again when it is reactivated.
	void OnEnable() {
		m_isDead = false;
	}

	/// <summary>
	/// True only for the call that kills it; a creature already dead returns false.
	/// </summary>
	public bool Dead(bool _byPlayer) {
		if(m_isDead)
			return false;
		m_isDead = true;
		gameObject.SetActive(false);
		return true;
	}
}
