// Stand-in for the Parse client SDK: users, sessions, Facebook auth (ParseAuthUtils), ACL and cloud functions.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		private static ParseUser m_current;
		private static bool m_currentRead;

		public ParseUser() : base("_User") {
		}

		public string SessionToken { get; internal set; }

		// The session this user holds is still known to the server.
		internal bool HasSession {
			get { return SessionToken != null && (string)ParseStore.Section("sessions")[SessionToken] == ObjectId; }
		}

		public bool IsAuthenticated {
			get { return HasSession && CurrentUser != null && CurrentUser.ObjectId == ObjectId; }
		}

		// The signed-in user, kept across restarts by the session token in the store.
		public static ParseUser CurrentUser {
			get {
				JObject _root = ParseStore.Root;
				if (!m_currentRead) {
					m_currentRead = true;
					m_current = FromSession((string)_root["current"]);
				}
				return m_current;
			}
		}

		internal static void ForgetCurrent() {
			m_current = null;
			m_currentRead = false;
		}

		private static ParseUser FromSession(string _token) {
			string _id = _token == null ? null : (string)ParseStore.Section("sessions")[_token];
			JObject _row = _id == null ? null : ParseStore.Rows("_User")[_id] as JObject;
			if (_row == null)
				return null;
			ParseUser _user = new ParseUser();
			_user.Load(_id, _row);
			_user.SessionToken = _token;
			return _user;
		}

		// Opens a new session for the user and makes it the current user.
		internal static void SignIn(ParseUser _user) {
			_user.SessionToken = "r:" + ParseStore.NewId(24);
			ParseStore.Section("sessions")[_user.SessionToken] = _user.ObjectId;
			ParseStore.Root["current"] = _user.SessionToken;
			ParseStore.Save();
			m_current = _user;
			m_currentRead = true;
		}

		public static Task<ParseUser> BecomeAsync(string sessionToken) {
			if (ParseStore.Offline)
				return Task.FromException<ParseUser>(ParseStore.OfflineError());
			ParseUser _user = FromSession(sessionToken);
			if (_user == null)
				return Task.FromException<ParseUser>(InvalidSession());
			ParseStore.Root["current"] = sessionToken;
			ParseStore.Save();
			m_current = _user;
			m_currentRead = true;
			return Task.FromResult(_user);
		}

		// Revokes the session and signs out.
		public static Task LogOutAsync() {
			ParseUser _user = CurrentUser;
			if (_user != null && _user.SessionToken != null)
				ParseStore.Section("sessions").Remove(_user.SessionToken);
			ParseStore.Root.Remove("current");
			ParseStore.Save();
			m_current = null;
			return Task.CompletedTask;
		}

		internal static ParseException InvalidSession() {
			return ParseStore.Error(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token.");
		}

		public override Task SaveAsync() {
			if (!ParseStore.Offline && !HasSession)
				return Task.FromException(InvalidSession());
			return base.SaveAsync();
		}

		public override Task FetchAsync() {
			if (!ParseStore.Offline && !HasSession)
				return Task.FromException(InvalidSession());
			return base.FetchAsync();
		}

		// Removes the user with its sessions; the current user is signed out.
		public override Task DeleteAsync() {
			if (ParseStore.Offline)
				return Task.FromException(ParseStore.OfflineError());
			if (!HasSession)
				return Task.FromException(InvalidSession());
			JObject _sessions = ParseStore.Section("sessions");
			foreach (JProperty _s in _sessions.Properties().Where(_p => (string)_p.Value == ObjectId).ToList())
				_s.Remove();
			if (CurrentUser != null && CurrentUser.ObjectId == ObjectId) {
				ParseStore.Root.Remove("current");
				m_current = null;
			}
			return base.DeleteAsync();
		}

		// authData: {"facebook": {"id": ..., "access_token": ...}}
		internal string AuthId(string _type) {
			object _auth;
			if (!m_fields.TryGetValue("authData", out _auth) || !(_auth is IDictionary<string, object>))
				return null;
			object _entry;
			if (!((IDictionary<string, object>)_auth).TryGetValue(_type, out _entry) || !(_entry is IDictionary<string, object>))
				return null;
			object _id;
			((IDictionary<string, object>)_entry).TryGetValue("id", out _id);
			return _id as string;
		}

		internal void SetAuth(string _type, string _id, string _token) {
			object _auth;
			Dictionary<string, object> _all = m_fields.TryGetValue("authData", out _auth) && _auth is Dictionary<string, object> ? (Dictionary<string, object>)_auth : new Dictionary<string, object>();
			_all[_type] = new Dictionary<string, object> { { "id", _id }, { "access_token", _token } };
			this["authData"] = _all;
		}

		internal static ParseUser FindByAuth(string _type, string _id) {
			foreach (JProperty _p in ParseStore.Rows("_User").Properties()) {
				ParseUser _user = (ParseUser)FromRow("_User", _p.Name, (JObject)_p.Value);
				if (_user.AuthId(_type) == _id)
					return _user;
			}
			return null;
		}
	}

	public class ParseACL
	{
		public ParseACL() {
		}

		// ACLs are not enforced.
		public ParseACL(ParseUser owner) {
		}

		/// <summary>
		/// The value is only kept on this object here; in the Parse SDK, PublicReadAccess sets the
		/// "*" read permission in the ACL that is saved with an object.
		/// </summary>
		public bool PublicReadAccess { get; set; }
	}

	// The studio's wrapper for signing in with Facebook through Parse auth data.
	public static class ParseAuthUtils
	{
		public static string GetFacebookID() {
			ParseUser _user = ParseUser.CurrentUser;
			return _user == null ? null : _user.AuthId("facebook");
		}

		public static bool IsCurrentUserLinked(string authType) {
			ParseUser _user = ParseUser.CurrentUser;
			return _user != null && _user.AuthId(authType) != null;
		}

		// Signs in the user holding this Facebook id, or signs up a new one.
		public static Task<ParseUser> LogInFacebookAsync(string facebookId, string accessToken) {
			if (ParseStore.Offline)
				return Task.FromException<ParseUser>(ParseStore.OfflineError());
			ParseUser _user = ParseUser.FindByAuth("facebook", facebookId);
			if (_user == null) {
				_user = new ParseUser();
				_user.SetAuth("facebook", facebookId, accessToken);
				_user.Put();
			}
			ParseUser.SignIn(_user);
			return Task.FromResult(_user);
		}

		public static Task LinkFacebookAsync(string facebookId, string accessToken) {
			if (ParseStore.Offline)
				return Task.FromException(ParseStore.OfflineError());
			ParseUser _user = ParseUser.CurrentUser;
			if (_user == null || !_user.HasSession)
				return Task.FromException(ParseUser.InvalidSession());
			ParseUser _holder = ParseUser.FindByAuth("facebook", facebookId);
			if (_holder != null && _holder.ObjectId != _user.ObjectId)
				return Task.FromException(ParseStore.Error(ParseException.ErrorCode.AccountAlreadyLinked, "This Facebook account is already linked to another user."));
			_user.SetAuth("facebook", facebookId, accessToken);
			_user.Put();
			return Task.CompletedTask;
		}
	}

	public static class ParseCloud
	{
		// The server's cloud code: "extendSessionToken" keeps the caller's session (sessions do not expire here).
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters) {
			if (ParseStore.Offline)
				return Task.FromException<T>(ParseStore.OfflineError());
			if (name != "extendSessionToken")
				return Task.FromException<T>(ParseStore.Error(ParseException.ErrorCode.ScriptFailed, "Invalid function: " + name));
			ParseUser _user = ParseUser.CurrentUser;
			if (_user == null || !_user.HasSession)
				return Task.FromException<T>(ParseUser.InvalidSession());
			object _result = new Dictionary<string, object> { { "sessionToken", _user.SessionToken } };
			// When T cannot hold the dictionary, this stub returns default(T) rather than
			// converting the result to T as the Parse SDK does.
			return Task.FromResult(_result is T ? (T)_result : default(T));
		}
	}
}
