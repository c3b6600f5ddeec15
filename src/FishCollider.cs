using UnityEngine;

/// <summary>
/// Sits on a creature's trigger collider and points hits to the creature it belongs to.
/// </summary>
public class FishCollider : MonoBehaviour {
	public FishCreature m_fishCreature;
}
