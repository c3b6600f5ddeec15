/*
 * Wraps the Parse client as a singleton that survives scene loads: createInstanceIfNeed builds it,
 * initializes the client from the selected server set and loads saved login data. Most public
 * calls first run check helpers, which report a failed precondition through the onPFDelegate
 * callback and return false. They then start a coroutine that creates a Parse task, polls it until
 * it completes, and maps the outcome to a PFCode with checkTaskComplete. Each coroutine reports at
 * most once. Login data lives in one PFSetting shared by all calls.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Threading.Tasks;
using System;

public class PFAgent : MonoBehaviour
{
	protected static PFAgent m_instance;
	/// <summary>
	/// Unlike the getter in PluginAgent, this does not create the agent; before
	/// createInstanceIfNeed it logs an exception and returns null.
	/// </summary>
	public static PFAgent Instance
	{
		get
		{
			if(m_instance == null){
				Debug.LogException(new Exception(typeof(PFAgent)+" Class not Instantiated"));
			}
			return m_instance;
		}
	}
	
	public static void createInstanceIfNeed(){
		if(m_instance == null){
			// An existing GameObject named PFPlugins is reused, so the component is added to it
			// rather than to a new object.
			GameObject obj = GameObject.Find("PFPlugins");
			if(obj == null)
				obj = new GameObject("PFPlugins");
			
			m_instance = obj.AddComponent<PFAgent>();
			
			ParseServerSet set = ParseSetting.CurrentServerSet;
			
			if(ParseSetting.isLogging){
				Debug.Log("Use Set Name: "+ set.name);
			}
			m_instance.init(set.server, set.appId, set.dotNetKey);
		}
	}
	
	protected PFSetting m_setting;
	/// <summary>
	/// The Parse client must be initialized before any ParseUser or ParseObject call.
	/// DontDestroyOnLoad keeps the agent and its settings alive across scene changes.
	/// </summary>
	private void init(string _serverUrl, string _applicationId, string _dotNetKey){
		ParseClient.Initialize(new ParseClient.Configuration{
			WindowsKey = _dotNetKey,
			ApplicationId = _applicationId,
			Server = _serverUrl});
		ParseInitializeBehaviour.startPlatformHooks(m_instance);
		
		DontDestroyOnLoad(this.gameObject);
		
		m_setting = new PFSetting();
		m_setting.loadSettingFromPrefs();
	}
	
	/// <summary>
	/// Any exception thrown while reading CurrentUser is treated as no user, so this getter never
	/// throws.
	/// </summary>
	public bool IsCurrentUserAvailable{
		get{
			try{
			if(ParseUser.CurrentUser == null)
				return false;
			}catch{
				return false;
			}
			return true;
		}
	}
	
	public string FacebookId{
		get{
			return ParseAuthUtils.GetFacebookID();
		}
	}
	
	public string UserId{
		get{
			return (ParseUser.CurrentUser as ParseObject).ObjectId;
		}
	}
	
	public bool IsConnectionReachable{
		get{
			return Application.internetReachability != NetworkReachability.NotReachable ;
		}
	}
	
	public bool IsLinkedFB{
		get{
			return isUserLinked( ParseAccountType.FACEBOOK );
		}
	}
	
	public bool isUserDataAuthenticated{
		get{
			// Checked after IsCurrentUserAvailable so that IsAuthenticated is never read from a
			// null user.
			if(IsCurrentUserAvailable)
			   return ParseUser.CurrentUser.IsAuthenticated;
			
			return false;
		}
	}
	
	public string LoginData{
		get{
			return m_setting.getLoginData();
		}
	}
	
	public void setLoginData(string _data){
		m_setting.setLoginData(_data);
	}
	
	/// <summary>
	/// The check helpers below share one pattern: on failure they invoke the callback with a local
	/// PFCode, error code -1 and a message, then return false. The -1 is the same value
	/// checkTaskComplete starts with, used when no Parse error code applies.
	/// </summary>
	protected bool checkHasInternet(onPFDelegate _callback){
		if(!IsConnectionReachable)
		{	 
			if(_callback != null)
			{	_callback(PFCode.NO_CONNECTION, (ParseException.ErrorCode)(-1), "No Internet Connection"); 	
			}
			return false;
		}
		return true;
	}
	
	protected bool checkIsUserLogin(onPFDelegate _callback){
		if(!IsCurrentUserAvailable)
		{	
			if(_callback != null)
			{	_callback(PFCode.USER_NO_LOGIN, (ParseException.ErrorCode)(-1), "User no Login");	
			}
			return false;
		}
		return true;
	}
	
	protected bool checkIsNoUser(onPFDelegate _callback){
		if(IsCurrentUserAvailable)
		{	
			if(_callback != null)
			{	_callback(PFCode.USER_ALREADY_LOGIN, (ParseException.ErrorCode)(-1), "User already Login");	
			}
			return false;
		}
		return true;
	}
	
	protected bool checkIsUserAuthenticated(onPFDelegate _callback){
		if(!isUserDataAuthenticated)
		{		
			if(_callback != null)
			{	_callback(PFCode.USER_DATA_NOT_AUTHENTICATED, (ParseException.ErrorCode)(-1), "User Data Not Authenticated"); }
			return false;
		}
		return true;
	}
	
	protected bool checkIsUserLinked(ParseAccountType _type, onPFDelegate _callback){
		if(!isUserLinked(_type)){
			if(_callback != null)
			{	_callback(PFCode.USER_NOT_LINKED, (ParseException.ErrorCode)(-1), "User Not Linked to "+ _type.ToString()); }
			return false;
		}
		return true;
	}
	
	protected bool checkIsUserUnlinked(ParseAccountType _type, onPFDelegate _callback){
		if(isUserLinked(_type)){
			if(_callback != null)
			{	_callback(PFCode.USER_ALREADY_LINKED, (ParseException.ErrorCode)(-1), "User already Linked to "+ _type.ToString()); }
			return false;
		}
		return true;
	}
	
	public bool isUserLinked(ParseAccountType _type){
		if(!IsCurrentUserAvailable)
		{	return false;
		}
		return ParseAuthUtils.IsCurrentUserLinked(PFSetting.convertParseTypeToString(_type));
	}
	
	public void SignInFB(string _fbId, string _fbToken, onPFDelegate _callback){
		StartCoroutine(enumerator_SignInFB(_fbId, _fbToken, _callback));
	}
	
	/// <summary>
	/// If creating the task throws, the callback is reported and set to null. The later "Task Not
	/// Created" branch then finds no callback, so the caller hears about the failure once.
	/// </summary>
	private IEnumerator enumerator_SignInFB(string _fbId, string _fbToken, onPFDelegate _callback)
	{	Task<ParseUser> tsk = null;
		try{
		tsk = ParseAuthUtils.LogInFacebookAsync(_fbId, _fbToken);
		}catch(Exception e){
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), e.Message);
				_callback = null;
			}
		}
		
		if(tsk != null)
		{	while(!tsk.IsCompleted){
				yield return null;
			}
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			
			if(_callback != null)
			{	_callback(_code, _pfErr,_errorMsg);
			_callback = null;
			}
		}else{
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), "Task Not Created");
			_callback = null;
			}
		}
	}
	
	public void LinkUserToFB(string _fbId, string _fbToken, onPFDelegate _callback ){
		StartCoroutine(enumerator_LinkUserToFB(_fbId, _fbToken, _callback));
	}
	
	public System.Collections.IEnumerator enumerator_LinkUserToFB(string _fbId, string _fbToken, onPFDelegate _callback){
		Task tsk = null;
		try{
			tsk = ParseAuthUtils.LinkFacebookAsync( _fbId, _fbToken );
		}catch(Exception e){
			Debug.Log("Parse Link Exception Error: "+ e.Message);
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), e.Message);
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null){
			while( !tsk.IsCompleted ){
				yield return null;
			}
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			// Example: a faulted link task whose first inner ParseException has code
			// AccountAlreadyLinked becomes PF_ERRORCODE in checkTaskComplete and is then reported
			// as USER_ALREADY_LINKED.
			if(_code == PFCode.PF_ERRORCODE && _pfErr == ParseException.ErrorCode.AccountAlreadyLinked) _code = PFCode.USER_ALREADY_LINKED;
			
			if(_callback != null)
			{	_callback(_code,_pfErr, _errorMsg);
			_callback = null;
			}
		}
		
	}

	//user other than login
	public bool SetUserData<T>(string _key, T _data){
		// Sets the field on the current user in memory only; nothing is sent until a save. Returns
		// false without a callback when offline, logged out or unauthenticated.
		if(!IsConnectionReachable){ return false; }
		if(!IsCurrentUserAvailable){ return false; }
		if(!isUserDataAuthenticated){ return false; }
		
		(ParseUser.CurrentUser as ParseObject)[_key] = _data;
		return true;
	}
	
	public void SaveUserData(){
		// Fire-and-forget save: failed checks return silently, and the SaveAsync task is not
		// watched.
		if(!IsConnectionReachable){ return; }
		if(!IsCurrentUserAvailable){ return; }
		if(!isUserDataAuthenticated){ return; }
		(ParseUser.CurrentUser as ParseObject).SaveAsync();
	}
	
	public void SaveUserData<T>(string _key, T _data, onPFDelegate _callback = null){
		if(!checkHasInternet(_callback)){ return; }
		// The authentication check also covers login, because isUserDataAuthenticated is false
		// when there is no current user.
		if(!checkIsUserAuthenticated(_callback)){ return; }
		(ParseUser.CurrentUser as ParseObject)[_key] = _data;
		
		// With a callback the save is watched by a coroutine; without one it is started and left
		// unobserved.
		if(_callback != null){
			StartCoroutine(enumerator_saveSync(_callback));
		}else{
			(ParseUser.CurrentUser as ParseObject).SaveAsync();
		}
	}
	
	/// <summary>
	/// Same as SaveUserData but yieldable, so a caller's coroutine can wait until the save has
	/// finished and been reported.
	/// </summary>
	public IEnumerator SaveUserDataEnumerator<T>(string _key, T _data, onPFDelegate _callback = null){
		if(!checkHasInternet(_callback)){ yield break; }
		if(!checkIsUserAuthenticated(_callback)){ yield break; }
		(ParseUser.CurrentUser as ParseObject)[_key] = _data;
		yield return StartCoroutine(enumerator_saveSync(_callback));
	}

	private IEnumerator enumerator_saveSync(onPFDelegate _callback){
		Task tsk = null;
		try{
			tsk = (ParseUser.CurrentUser as ParseObject).SaveAsync();
		}catch(Exception ex){
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), ex.Message);  
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null)
		{	while(!tsk.IsCompleted)
				yield return null;
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			
			if(_callback != null)
			{	_callback(_code, _pfErr, _errorMsg);
				_callback = null;
			}
		}
	}
	
	/// <summary>
	/// Null is returned for no connection, no user, no authentication or a missing key, so a stored
	/// null cannot be told apart from these cases.
	/// </summary>
	public object GetUserData(string _key){
		if(!IsConnectionReachable){ return null; }
		if(!IsCurrentUserAvailable){ return null; }
		if(!isUserDataAuthenticated){ return null; }
		if(!(ParseUser.CurrentUser as ParseObject).ContainsKey(_key)){ return null; }
		return (ParseUser.CurrentUser as ParseObject)[_key];
	}
	
	public void LoginWithSessionToken(string _token, onPFDelegate _callback){		
		if(!checkHasInternet(_callback)){
			return;
		}
		// Becoming a user from a session token is refused while a user is already logged in.
		if(!checkIsNoUser(_callback)){
			return;
		}
		
		StartCoroutine(enumerator_syncAccountWithSessionToken(_token, _callback));
	}
	
	private IEnumerator enumerator_syncAccountWithSessionToken(string _sessionToken, onPFDelegate _callback){
		Task<ParseUser> tsk = null;
		try{
			tsk = ParseUser.BecomeAsync(_sessionToken);
		}catch(Exception ex){
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), ex.Message);  
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null)
		{	while(!tsk.IsCompleted)
				yield return null;
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			
			if(_callback != null)
			{	_callback(_code, _pfErr, _errorMsg); 
				_callback = null;
			}
		}
	}
	
	public void SyncCurrentUser(onPFDelegate _callback){
		if(!checkHasInternet(_callback)){ return; }
		if(!checkIsUserLogin(_callback)){ return; }
		StartCoroutine(enumerator_SyncCurrentUser(_callback));
	}
	
	private IEnumerator enumerator_SyncCurrentUser(onPFDelegate _callback){
		Task tsk = null;
		try{
			tsk = ParseUser.CurrentUser.FetchAsync();
		}catch(Exception ex){
			if(_callback != null){	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), ex.Message); 
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null){
			// Polls every 0.3 seconds instead of every frame.
			while(!tsk.IsCompleted)
				yield return new WaitForSeconds(.3f);
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			
			if(_callback != null)
			{	_callback(_code, _pfErr, _errorMsg); 
				_callback = null;
			}else{
				Debug.LogWarning("No Callback provided now????");
			}
			// The callback has already run; on success a cloud function named extendSessionToken
			// is then started without waiting for its result.
			if(_code == PFCode.SUCCESS)
				ParseCloud.CallFunctionAsync<System.Collections.Generic.Dictionary<string, object>>("extendSessionToken", null);
		}else{
			if(_callback != null)
			{	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), "Task not created!");
				_callback = null;
			}
		}
	}
	
	public void LogoutCurrentUser(onPFDelegate _callback = null){
		if(!checkHasInternet(_callback)){ return; }
		if(!checkIsUserLogin(_callback)){ return; }
		StartCoroutine(enumerator_LogoutParseUser(_callback));
	}
	
	private IEnumerator enumerator_LogoutParseUser(onPFDelegate _callback){
		Task tsk = null;

		try{
			
			tsk = ParseUser.LogOutAsync();
		}catch(Exception ex){
			if(_callback != null){
				_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), ex.Message); 
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null){
			while(!tsk.IsCompleted)
				yield return null;
			
			ParseException.ErrorCode _pfErr; string _error;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _error);
			// This callback is not cleared, but it runs at most once because the coroutine ends
			// right after.
			if(_callback != null)
				_callback(_code, _pfErr, _error);
		}
	}
	
	public void DeleteCurrentUser(onPFDelegate _callback){
		if(!checkHasInternet(_callback)){ return; }
		if(!checkIsUserLogin(_callback)){ return; }
		StartCoroutine(enumerator_DeleteCurrentUser(_callback));
	}
	
	private IEnumerator enumerator_DeleteCurrentUser(onPFDelegate _callback){
		Task tsk = null;
		try{
			tsk = (ParseUser.CurrentUser as ParseObject).DeleteAsync();
		}catch(Exception ex){
			if(_callback != null){	_callback(PFCode.TRY_CATCH_ERROR, (ParseException.ErrorCode)(-1), ex.Message); 
				_callback = null;
			}
			yield break;
		}
		
		if(tsk != null){
			while(!tsk.IsCompleted){
				yield return null;
			}
			
			string _errorMsg = string.Empty;
			ParseException.ErrorCode _pfErr;
			PFCode _code = checkTaskComplete(tsk, out _pfErr, out _errorMsg);
			
			// On a successful delete the settings are replaced by an empty PFSetting, so LoginData
			// then reads "0;;;", though PlayerPrefs are not rewritten here.
			if(_code == PFCode.SUCCESS){
				m_setting = new PFSetting();
			}
			if(_callback != null){	
				_callback(_code, _pfErr, _errorMsg); 
				_callback = null;
			}
		}
	}

	/// <summary>
	/// Faulted tasks are checked from outside in: a missing Exception, null InnerExceptions or an
	/// empty list all give PF_NO_EXCEPTION. Cancelled gives PF_CANCELLED, anything else SUCCESS.
	/// </summary>
	public static PFCode checkTaskComplete(Task task, out ParseException.ErrorCode _pErrCode, out string errorMsg){
		errorMsg = string.Empty;
		_pErrCode = (ParseException.ErrorCode) (-1);
		if(task.IsFaulted){
			if(task.Exception == null){
				Debug.LogWarning("[ParseAgent]Exception");
				return PFCode.PF_NO_EXCEPTION;
			}else{
				if(task.Exception.InnerExceptions == null){
					Debug.LogWarning("[ParseAgent]InnerExceptions");
					return PFCode.PF_NO_EXCEPTION;
				}else{
					if(task.Exception.InnerExceptions.Count == 0){
						Debug.LogWarning("[ParseAgent]InnerExceptions Count = 0");
						return PFCode.PF_NO_EXCEPTION;
					}else{
						try{
							// If the first inner exception is not a ParseException, the `as` cast
							// yields null and the property read throws; the catch turns that into
							// PF_NO_EXCEPTION.
							_pErrCode = (task.Exception.InnerExceptions[0] as ParseException).Code;
							errorMsg = (task.Exception.InnerExceptions[0] as ParseException).Message;
							return PFCode.PF_ERRORCODE;
						}catch(Exception e){
							Debug.LogWarning("[ParseAgent]Parsing Inner Exception Fail with Message: "+ e.Message);
							return PFCode.PF_NO_EXCEPTION;
						}
					}
				}
			}
		}else if(task.IsCanceled){
			errorMsg = "Task Cancelled.";
			return PFCode.PF_CANCELLED;
		}else{
			return PFCode.SUCCESS;
		}
	}
}
