using UnityEngine;

public class BulletBase : MonoBehaviour{
	public float speed;
	
	public bool m_deactivateOnCollideObstacle = true;
	public bool m_deactivateOnCollide = true;
	
	protected Transform m_transform;
	protected Vector3 m_direction = Vector3.zero;
	
	public virtual void init(Vector3 _pos, Transform _parent)
	{
		// The transform is cached once. The direction is set only while it is zero, so a direction
		// set earlier is kept.
		if(m_transform == null)
			m_transform = gameObject.transform;
		// default the direction
		if(m_direction == Vector3.zero)
			m_direction = speed * Vector3.up;
		//change the init
		m_transform.parent = _parent;	
		m_transform.position = _pos;
		// z is reset to 0 in the new parent's space.
		m_transform.SetLocalZ(0f);
	}
	
	virtual public void startShoot(float _angle)
	{
		m_transform.localEulerAngles = new Vector3(0f, 0f, _angle);
	}
	
	/// <summary>
	/// Raises the trigger enter event.
	/// Cause physic needs the transform to enable or disable object, so we must find the other parent to store the deactivate bullet objects
	/// 1. CameraBound is an object have mesh to trigger
	/// 2. Changing the init to set diffrent local position
	/// 3. Unparent in the deactivate time.
	/// </summary>
	/// <param name="collider">Collider.</param>
	virtual protected void OnTriggerEnter(Collider collider)
	{
		// Skips triggers that arrive after deactivation within the same step.
		if(gameObject.activeSelf)
		{
			if(collider.gameObject.tag == CameraCollider.m_cameraBulletBoundary)
			{
				deactivateObject();
			}
			else
			{
				FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
				if(fish != null)
				{
					ObjectIdentity identity = fish.m_fishCreature.m_identityObj.Identity; 
					if(identity == ObjectIdentity.ITEM)
						return;
					// Effects apply only when the kill succeeds.
					if(fish.m_fishCreature.Dead(true))
					{
						if(identity == ObjectIdentity.FISH)
							onHitFish(fish.m_fishCreature);
						// m_deactivateOnCollide takes precedence; without it only obstacles stop
						// the bullet.
						if(m_deactivateOnCollide)
							deactivateObject();
						else if(m_deactivateOnCollideObstacle && identity == ObjectIdentity.OBSTACLE)
							deactivateObject();
					}
				}
			}
		}
	}
	
	virtual protected void onHitFish(FishCreature _creature)
	{
	}
	
	virtual protected void deactivateObject()
	{
		// Unparents before disabling, which detaches the bullet from the parent given in init.
		m_transform.parent = null;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Raises the fixed update event.
	/// </summary>
	virtual protected void FixedUpdate()
	{
		if(GameSystem.IsPaused)
			return;
		// Speed is per second. Translate works in local space, so the rotation set in startShoot
		// decides the heading.
		m_transform.Translate(m_direction * Time.fixedDeltaTime);
	}
}
