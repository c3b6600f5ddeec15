// Stand-in for the Facebook plug-in: signs in the user and friends listed in facebook.json in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public delegate void onFBBoolReturn(bool _success);

public class FBAgent
{
	// facebook.json: {"id": "...", "name": "...", "friends": [{"id": "...", "name": "..."}]}
	private class Profile
	{
		public string id;
		public string name;
		public List<Profile> friends = new List<Profile>();
	}

	private static FBAgent m_instance;

	// One agent per data folder (a new test starts signed out unless its folder says otherwise).
	public static FBAgent Instance {
		get {
			if (m_instance == null || m_instance.m_dir != Application.persistentDataPath)
				m_instance = new FBAgent(Application.persistentDataPath);
			return m_instance;
		}
	}

	private readonly string m_dir;
	private Profile m_me;
	public bool m_gettingSelf;
	public bool m_gettingFriend;
	public bool m_friendGet;

	private FBAgent(string _dir) {
		m_dir = _dir;
	}

	// The sign-in (its access token) is kept in the data folder, as the SDK keeps it on the phone.
	private string SessionPath {
		get { return Path.Combine(m_dir, "facebook-session.txt"); }
	}

	private string ProfilePath {
		get { return Path.Combine(m_dir, "facebook.json"); }
	}

	public bool isFBLogined {
		get { return File.Exists(SessionPath); }
	}

	public bool isFBMeGet {
		get { return m_me != null; }
	}

	public string UserId {
		get { return m_me == null ? null : m_me.id; }
	}

	public List<string> FriendListIdsIncludeMe {
		get {
			List<string> _ids = new List<string>();
			if (m_me != null) {
				if (m_me.friends != null)
					foreach (Profile _friend in m_me.friends)
						_ids.Add(_friend.id);
				_ids.Add(m_me.id);
			}
			return _ids;
		}
	}

	public string getAccessToken() {
		return isFBLogined ? File.ReadAllText(SessionPath) : null;
	}

	public void Login(onFBBoolReturn _callback) {
		if (!File.Exists(ProfilePath)) {
			Debug.Log("[Facebook] sign-in cancelled");
			if (_callback != null)
				_callback(false);
			return;
		}
		Directory.CreateDirectory(m_dir);
		File.WriteAllText(SessionPath, "fbtoken-" + System.Guid.NewGuid().ToString("N"));
		runGetMe();
		Debug.Log("[Facebook] signed in as " + (m_me == null ? "?" : m_me.name));
		if (_callback != null)
			_callback(m_me != null);
	}

	// Reads the signed-in user and the friends.
	public void runGetMe() {
		if (!isFBLogined)
			return;
		m_gettingSelf = m_gettingFriend = true;
		m_me = File.Exists(ProfilePath) ? JsonConvert.DeserializeObject<Profile>(File.ReadAllText(ProfilePath)) : null;
		m_friendGet = m_me != null;
		m_gettingSelf = m_gettingFriend = false;
	}

	public void Logout() {
		if (File.Exists(SessionPath))
			File.Delete(SessionPath);
		m_me = null;
		m_friendGet = false;
		Debug.Log("[Facebook] signed out");
	}

	public void SendAppRequest(string _title, string _message, onFBBoolReturn _callback) {
		Debug.Log("[Facebook] app request to friends: " + _title + " - " + _message);
		if (_callback != null)
			_callback(true);
	}
}
