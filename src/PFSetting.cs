/*
 * Holds the session token, user object id and Facebook id as strings, read from and written to
 * PlayerPrefs under fixed keys. getLoginData and setLoginData carry them as one
 * semicolon-separated string led by a version field.
 */
using UnityEngine;

public class PFSetting 
{
	public static string SESSION_TOKEN = "PFS_SEC_TOK";
	public static string USER_OBJ_ID = "PFS_OBJ_IND";
	public static string PF_FB_ID = "PFS_FAB_IDD";
	
	private const string VERSION = "0";
	
	public PFSetting(){
		m_secTok = string.Empty;
		m_objId = string.Empty;
		m_fbId = string.Empty;
	}
	
	public string m_secTok{get;private set;}
	public string m_objId{get;private set;}
	public string m_fbId{get;private set;}
	
	public void loadSettingFromPrefs(){
		m_secTok = PlayerPrefs.GetString(SESSION_TOKEN, string.Empty);
		m_objId = PlayerPrefs.GetString(USER_OBJ_ID, string.Empty);
		m_fbId = PlayerPrefs.GetString(PF_FB_ID, string.Empty);
	}
	
	
	//setter
	public string getLoginData(){
		// Example: token "t", object id "o" and Facebook id "f" give "0;t;o;f".
		return string.Format("{0};{1};{2};{3}", VERSION, m_secTok, m_objId, m_fbId);
	}
	
	/// <summary>
	/// Data whose first field differs from VERSION is ignored and the old values are kept; accepted
	/// values stay in memory until Save.
	/// </summary>
	public void setLoginData(string _data){
		string[] _dataStr = _data.Split(';');
		if(_dataStr[0] == VERSION){
			m_secTok = _dataStr[1];
			m_objId = _dataStr[2];
			m_fbId = _dataStr[3];
		}
		
	}
	public void setSecTok(string _secTok){
		m_secTok = _secTok;
	}
	
	public void setObjId(string _objId){
		m_objId = _objId;
	}
	
	public void setFbId(string _fbId){
		m_fbId = _fbId;
	}
	
	//save
	public void Save(){
		PlayerPrefs.SetString(SESSION_TOKEN, m_secTok);
		PlayerPrefs.SetString(USER_OBJ_ID, m_objId);
		PlayerPrefs.SetString(PF_FB_ID, m_fbId);
		PlayerPrefs.Save();
	}
	
	public void saveNewSetting(string _secTok, string _objId, string _fbId){
		setSecTok(_secTok);
		setObjId(_objId);
		setFbId(_fbId);
		Save();
	}
	
	
	/// <summary>
	/// ANONYMOUS and any unlisted type both map to "anonymous".
	/// </summary>
	public static string convertParseTypeToString(ParseAccountType _type){
		switch(_type){
		case ParseAccountType.FACEBOOK : return "facebook"; 
		case ParseAccountType.GAME_CENTER : return "gcenter"; 
		case ParseAccountType.GOOGLE_PLAY_GAMES : return "gpgames"; 
		case ParseAccountType.XIAO_MI : return "xiaomi"; 
		
		case ParseAccountType.ANONYMOUS : 
			default: return "anonymous";
		}
	}
}
