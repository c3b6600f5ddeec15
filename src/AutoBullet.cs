/*
 * Pooled projectile: init places it under a parent at a position and turns it on. When it touches
 * the camera bullet boundary, or a non-ITEM fish whose Dead(true) returns true, it turns itself
 * off and goes back to its pool.
 */
using UnityEngine;

public class AutoBullet : MonoBehaviour
{
    protected Transform m_transform;
	protected PoolingSystem<GameObject> m_poolParent;
	
	public virtual void init(PoolingSystem<GameObject> poolParent, Vector3 _pos, Transform _parent, bool _isFloat){
		
		// The transform and pool are cached on the first init only, so a reused instance keeps the
		// pool it was first given.
		if(m_transform == null)
			m_transform = this.gameObject.transform;
		
		if(m_poolParent == null)
			m_poolParent = poolParent;
		
		gameObject.SetActive(true);
        m_transform.parent = _parent;
        m_transform.position = _pos;
		m_transform.SetLocalZ(.01f);
	}
	
	protected virtual void OnTriggerEnter(Collider collider)
    {
		if(gameObject.activeSelf){
			if( collider.gameObject.tag == CameraCollider.m_cameraBulletBoundary)
			{
				deactivateObject();
			}
			else
			{	
				FishCollider _body = collider.gameObject.GetComponent<FishCollider>();
				if( _body != null)
				{	ObjectIdentity _identity = _body.m_fishCreature.m_identityObj.Identity;
					
					if(_identity == ObjectIdentity.ITEM){
						return;
					}
					if( _body.m_fishCreature.Dead(true) )
					{
						deactivateObject();
					}
				}
			}
		}
    }
	
	protected virtual void deactivateObject(){
		m_transform.parent = null;	
		gameObject.SetActive(false);	
		m_poolParent.ReleaseElement(this.gameObject, false);
	}
}
