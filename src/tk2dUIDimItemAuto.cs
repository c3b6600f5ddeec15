using UnityEngine;

/// <summary>
/// A dim item that follows its collider: dimmed while the collider is off.
/// </summary>
public class tk2dUIDimItemAuto : tk2dUIDimItem
{
	public Collider m_collider;

	void Update() {
		if(m_collider.enabled == m_isDimmed) {
			if(m_collider.enabled) {
				releaseDim();
			} else {
				setDim();
			}
		}
	}
}
