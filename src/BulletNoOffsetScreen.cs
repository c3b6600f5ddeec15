/*
 * Deactivates its own object when it enters a trigger tagged as the camera bullet boundary.
 */
using UnityEngine;

public class BulletNoOffsetScreen : MonoBehaviour{
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == CameraCollider.m_cameraBulletBoundary)
		{
			gameObject.SetActive(false);
		}
	}
}
