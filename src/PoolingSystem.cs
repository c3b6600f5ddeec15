using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released elements for reuse; GetElement makes a new one when none is free.
/// </summary>
public class PoolingSystem<T> {
	protected Func<T> m_create;
	protected Stack<T> m_free = new Stack<T>();

	public PoolingSystem(Func<T> _create) {
		m_create = _create;
	}

	public T GetElement() {
		return m_free.Count > 0 ? m_free.Pop() : m_create();
	}

	// With _destroy the element leaves the pool for good.
	public void ReleaseElement(T _element, bool _destroy) {
		if(!_destroy)
			m_free.Push(_element);
		else if(_element is UnityEngine.Object _obj)
			UnityEngine.Object.Destroy(_obj);
	}
}
