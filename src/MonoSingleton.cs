using UnityEngine;

/// <summary>
/// One live component of type T. Instance creates it when missing: from Resources/&lt;T&gt;.prefab when
/// there is one (it holds the settings and wiring), else on a bare GameObject. init runs once.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	protected static T m_Instance = null;

	public static bool isInstanceReady {
		get { return m_Instance != null; }
	}

	public static T Instance {
		get {
			if(m_Instance == null) {
				createInstance();
			}
			return m_Instance;
		}
	}

	public static void createInstance() {
		if(m_Instance != null) {
			return;
		}
		T _found = FindObjectOfType<T>();
		if(_found == null) {
			GameObject _prefab = Resources.Load(typeof(T).Name) as GameObject;
			GameObject _obj = _prefab != null ? Instantiate(_prefab) : new GameObject(typeof(T).Name);
			_obj.name = typeof(T).Name;
			_found = _obj.GetComponent<T>();
			if(_found == null) {
				_found = _obj.AddComponent<T>();
			}
		}
		_found.setInstance();
	}

	private void setInstance() {
		if(m_Instance == this) {
			return;
		}
		m_Instance = (T)this;
		init();
	}

	protected virtual void Awake() {
		if(m_Instance == null) {
			setInstance();
		}
	}

	protected virtual void init() {
	}
}
