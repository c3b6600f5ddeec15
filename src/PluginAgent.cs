/*
 * Singleton that, on Android, forwards dialogs, toasts, sharing, notifications and device queries
 * to a Java plugin object. On other platforms m_runnable stays false, so those calls return early
 * or give an empty string. It also tests the network at startup and on each resume, storing the
 * result in isNetworkAvailable and passing it to m_networkCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PluginAgent : MonoBehaviour {
	protected static PluginAgent m_instance;
	/// <summary>
	/// Creates the agent on first access, so callers need not call createInstanceIfNeed first.
	/// </summary>
	public static PluginAgent Instance{
		get{
			if(m_instance == null)
				createInstanceIfNeed();
			return m_instance;
		}
	}
	
	public static void createInstanceIfNeed(){
		if(m_instance == null){
			GameObject obj = GameObject.Find("Plugins");
			if(obj == null)
				obj = new GameObject("Plugins");
			
			m_instance = obj.AddComponent<PluginAgent>();
			m_instance.init();
		}
	}
	
	protected AndroidJavaObject m_pluginObject;
	private void init(){
		m_runnable = false;
		m_logEnable = false;
		
		m_localNotActions = new List<object>();
		
		m_networkCallback = null;
		
		m_isCheckingNetwork = false;
		m_isNetworkAvailable = false;
		
		DontDestroyOnLoad(this.gameObject);
		
		// m_pluginObject exists only on Android; every plugin call checks m_runnable first so it
		// is never used while null.
		if(Application.platform == RuntimePlatform.Android)
		{	m_pluginObject = new AndroidJavaObject( "com.evmevan.plugins.ellania.EllaniaPlugin");
			m_runnable = true;
		}
		
		startCheckNetwork();
	}
	
	protected bool m_runnable;
	public void setLogEnable(bool _enable){
		if(!m_runnable){	return;  }
		m_logEnable = _enable;
		m_pluginObject.Call("setLog", m_logEnable );
	}
	
	protected bool m_logEnable;
	protected Action<bool> m_optDiagCallB;
	protected Action m_diagCallB;
	/// <summary>
	/// The one-button form stores the plain callback and goes through the two-button form with no
	/// cancel text, using onOptDialogReturn as the result callback.
	/// </summary>
	public void callDialogBox( string _title, string _body, string _okStr, Action _returnCallback = null, bool _cancellable = false){
		if(!m_runnable){	return;  }
		m_diagCallB = _returnCallback;
		callDialogBox( _title, _body, _okStr, null, onOptDialogReturn, _cancellable );
	}
	public void callShareDialog(string _title, string _body, string _shareStr){
		if(!m_runnable){	return;  }
		m_pluginObject.Call("callShareDialog", _title, _body, _shareStr);
	}
	
	
	public void callToast(string _msg){
		if(!m_runnable){	return;  }
		m_pluginObject.Call("callToast", _msg);
	}
	
	public string getAPKKeyHash(){
		if(!m_runnable){	return string.Empty;}
		return m_pluginObject.Call<string>("GetKeyHash");
	}
	
	
	/// <summary>
	/// Runs the plain callback for either answer, since _yes is not read, and clears it so it fires
	/// once.
	/// </summary>
	private void onOptDialogReturn(bool _yes){
		if(m_diagCallB != null){
			m_diagCallB();
			m_diagCallB = null;
		}
	}
	
	public void callDialogBox( string _title, string _body, string _okStr, string _cancelStr, Action<bool> _returnCallback, bool _cancellable = false){
		if(!m_runnable){	return;  }
		m_optDiagCallB = _returnCallback;
		// gameObject.name is passed along; onDialogReturnedYes and onDialogReturnedNo hand the
		// answer to the stored callback once and clear it.
		m_pluginObject.Call("callDialog", _title, _body, _okStr, _cancelStr, gameObject.name, _cancellable);
	}
	
	private void onDialogReturnedYes() {
		if(m_optDiagCallB != null){
			m_optDiagCallB(true);
			m_optDiagCallB = null;
		}
	}
	
	private void onDialogReturnedNo() {
		if(m_optDiagCallB != null){
			m_optDiagCallB(false);
			m_optDiagCallB = null;
		}
	}
	
	//notification
	
	private const string NOTIFICATION_PREFIX = "NOT_";
	protected List<object> m_localNotActions;
	public void registerNotification(bool _remote){
		if(!m_runnable){	return;  }
		
	}
	
	public void clearNotification(bool _remote){
		if(!m_runnable){	return;  }
		m_pluginObject.Call("ClearNotifications");
	}
	public void clearNotification(int _id){
		if(!m_runnable){	return;  }
		m_pluginObject.Call("ClearNotifications", _id );
	}
	
	public void setNotification(string title, string message, DateTime fireDate, string key, int id,string iconName = "icon_not"){
		if(!m_runnable){	return;  }
		if(m_logEnable)
			Debug.Log("Set Notification at : "+ fireDate);
		// Seconds from now until fireDate. Example: a date 90 seconds ahead gives 90; a past date
		// gives a negative count.
		long totalSec = (int)fireDate.Subtract(DateTime.Now).TotalSeconds;
		m_pluginObject.Call("setNotification", title, message, totalSec, key, id, iconName);
		
		// The fire time is stamped in ticks under a key-based PlayerPrefs entry, for
		// hasNotificationAction to check later.
		PlayerPrefs.SetString(NOTIFICATION_PREFIX + key, fireDate.Ticks.ToString());
	}
	
	public bool hasNotificationAction(string key){
		string stampedDate = PlayerPrefs.GetString(NOTIFICATION_PREFIX + key, string.Empty);
		if(stampedDate == string.Empty){
			return false;
		}
		long tick = 0;
		// A stamp that does not parse gives false and is left in place.
		if(long.TryParse(stampedDate, out tick))
		{	long nowTick = DateTime.Now.Ticks;
			// The stamp is removed once the fire time has passed, so it answers true at most once per
			// setNotification.
			if(nowTick >= tick)
				PlayerPrefs.DeleteKey(NOTIFICATION_PREFIX + key );
			return (nowTick >= tick );
		}else{
			return false;
		}
	}
	
	public string getInstallSource(){
		if(!m_runnable){	return string.Empty;}
		return m_pluginObject.Call<string>("GetInstallSource");
	}
	
	public string getCurrentLanguage(){
		if(!m_runnable){	return string.Empty;}
		return m_pluginObject.Call<string>("GetCurrentLanguage");
	}
	
	public bool isNetworkAvailable{
		get{ return m_isNetworkAvailable; }
	}
	
	public Action<bool> m_networkCallback;
	public void startCheckNetwork(){
		// The flag stops overlapping checks; checkIPNetwork clears it when it finishes.
		if(!m_isCheckingNetwork){
			m_isCheckingNetwork = true;
			StartCoroutine(checkIPNetwork());
		}
	}
	
	private const string TESTPATH = "http://www.apple.com";
	protected bool m_isCheckingNetwork;
	protected bool m_isNetworkAvailable;
	/// <summary>
	/// Reachability alone is not trusted: if a network is reported, a fixed web page is fetched,
	/// and the network counts as available only when that request finishes with no error.
	/// </summary>
	private IEnumerator checkIPNetwork(){
		yield return new WaitForEndOfFrame();
		if(Application.internetReachability != NetworkReachability.NotReachable){
			//check actually is connected
			WWW wwwtest =  new WWW(TESTPATH);
			
			yield return wwwtest;
			if(wwwtest.isDone && string.IsNullOrEmpty(wwwtest.error)){
				m_isNetworkAvailable = true;
			}else{
				m_isNetworkAvailable = false;
			}
		}else{
			m_isNetworkAvailable = false;
		}
		m_isCheckingNetwork = false;
		// The callback receives the result after every check, including the one started by init.
		if(m_networkCallback != null){
			m_networkCallback(m_isNetworkAvailable);
		}
		if(m_logEnable){
			Debug.Log("Network: "+ m_isNetworkAvailable);
		}
	}
	
	/// <summary>
	/// Each return from pause starts a fresh network check.
	/// </summary>
	private void OnApplicationPause(bool _isPause){
		if(!_isPause){
			startCheckNetwork();
		}
	}
}
