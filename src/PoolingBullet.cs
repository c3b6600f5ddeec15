/*
 * Extends BulletBase so that deactivating a bullet also releases it to its pool. Only the first
 * pool passed to init is kept.
 */
using UnityEngine;

public class PoolingBullet : BulletBase{
	protected PoolingSystem<GameObject> m_poolParent;
	
	public virtual void init(PoolingSystem<GameObject> poolParent, Vector3 _pos, Transform _parent)
	{
		base.init(_pos, _parent);
		if(m_poolParent == null)
			m_poolParent = poolParent;
	}
	
	protected override void deactivateObject()
	{
		// The base call unparents and deactivates the object before it is released to the pool.
		base.deactivateObject();
		m_poolParent.ReleaseElement(this.gameObject, false);
	}
}
