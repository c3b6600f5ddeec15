using UnityEngine;

/// <summary>
/// Marks the camera bound object: bullets touching a collider with this tag leave the screen.
/// </summary>
public class CameraCollider : MonoBehaviour {
	public static string m_cameraBulletBoundary = "CameraBulletBoundary";

	void Awake() {
		gameObject.tag = m_cameraBulletBoundary;
	}
}
