/*
 * Moves the object velocity units along its local up once per unpaused frame, not scaled by delta
 * time.
 */
using UnityEngine;

public class Bullet : MonoBehaviour{
	public float velocity;
	
	void Update(){
		if(GameSystem.IsPaused)
			return;
		
		transform.Translate(Vector3.up * velocity);
	}
}
