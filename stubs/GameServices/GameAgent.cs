// Stand-in for the game-service plug-in (sign-in, achievements, leaderboards, cloud slots), kept in gameservice.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public enum GSCode
{
	SUCCESS,
	FAILED
}

public class GameAgent
{
	// gameservice.json: the local account (made at the first sign-in with UI), whether it is signed in, its cloud slots.
	private class State
	{
		public string account;
		public bool signedIn;
		public Dictionary<string, string> slots = new Dictionary<string, string>();
	}

	private static GameAgent m_instance;

	public static GameAgent Instance {
		get {
			createInstanceIfNeed();
			return m_instance;
		}
	}

	// One agent per data folder.
	public static void createInstanceIfNeed() {
		string _path = Path.Combine(Application.persistentDataPath, "gameservice.json");
		if (m_instance == null || m_instance.m_path != _path)
			m_instance = new GameAgent(_path);
	}

	private readonly string m_path;
	private readonly State m_state;
	private bool m_logined;
	private bool m_sameAccount;
	private readonly List<Action<GSCode>> m_extraCallbacks = new List<Action<GSCode>>();

	private GameAgent(string _path) {
		m_path = _path;
		m_state = File.Exists(_path) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(_path)) : new State();
	}

	private void Save() {
		Directory.CreateDirectory(Path.GetDirectoryName(m_path));
		File.WriteAllText(m_path, JsonConvert.SerializeObject(m_state));
	}

	public void setupClient() {
	}

	// With UI the player signs in (the local account, made the first time) unless offline; silently only an account signed in before comes back.
	public void connect(Action<GSCode> _callback, bool _withUI) {
		GSCode _code = GSCode.FAILED;
		if (_withUI && Application.internetReachability != NetworkReachability.NotReachable) {
			m_sameAccount = m_state.account != null;
			if (m_state.account == null)
				m_state.account = "player-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			m_state.signedIn = true;
			Save();
			Debug.Log("[GameService] signed in as " + m_state.account);
			_code = GSCode.SUCCESS;
		} else if (_withUI) {
			Debug.Log("[GameService] sign-in failed: offline");
		} else if (m_state.signedIn && m_state.account != null) {
			m_sameAccount = true;
			_code = GSCode.SUCCESS;
		}
		m_logined = _code == GSCode.SUCCESS;
		if (_callback != null)
			_callback(_code);
		foreach (Action<GSCode> _extra in m_extraCallbacks.ToArray())
			_extra(_code);
	}

	public bool isLogined() {
		return m_logined;
	}

	// Sign-in answers at once, so it is never in progress.
	public bool isLoggingIn() {
		return false;
	}

	public void logout() {
		m_logined = false;
		m_state.signedIn = false;
		Save();
		Debug.Log("[GameService] signed out");
	}

	// False right after the first sign-in on this device: the data here is not the account's yet.
	public bool isSameAccount() {
		return m_logined && m_sameAccount;
	}

	public string getAccountId() {
		return m_logined ? m_state.account : null;
	}

	public void addExtraLoginCallback(Action<GSCode> _callback) {
		m_extraCallbacks.Add(_callback);
	}

	public void removeExtraLoginCallback(Action<GSCode> _callback) {
		m_extraCallbacks.Remove(_callback);
	}

	public void showAchievementUI() {
		Debug.Log("[GameService] shows the achievements");
	}

	public void showDefaultLeaderBoardUI() {
		Debug.Log("[GameService] shows the leaderboard");
	}

	public void saveCloudData(string _slot, string _data) {
		if (!m_logined)
			return;
		m_state.slots[_slot] = _data;
		Save();
	}

	// An empty slot answers SUCCESS with null.
	public void loadCloudData(string _slot, Action<GSCode, string> _callback) {
		string _data = null;
		if (m_logined)
			m_state.slots.TryGetValue(_slot, out _data);
		_callback(m_logined ? GSCode.SUCCESS : GSCode.FAILED, _data);
	}
}
