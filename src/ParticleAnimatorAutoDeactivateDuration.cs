using System.Collections;
using UnityEngine;

/// <summary>
/// Deactivates its object m_time seconds after each activation.
/// </summary>
public class ParticleAnimatorAutoDeactivateDuration : MonoBehaviour
{
	public float m_time = 1f;

	void OnEnable() {
		StartCoroutine(deactivateLater());
	}

	private IEnumerator deactivateLater() {
		yield return new WaitForSeconds(m_time);
		gameObject.SetActive(false);
	}
}
