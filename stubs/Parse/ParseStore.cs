// Stand-in for the Parse game server: the in-process store, kept as parse-store.json in the data folder.
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Parse
{
	// {"classes": {class: {objectId: {field: value}}}, "sessions": {token: userId}, "current": token}
	internal static class ParseStore
	{
		private static string m_path;
		private static JObject m_root;
		private static readonly System.Random m_random = new System.Random();

		// The store of the current data folder; another data folder (a new test) is read afresh.
		public static JObject Root {
			get {
				string _path = Path.Combine(Application.persistentDataPath, "parse-store.json");
				if (m_root == null || m_path != _path) {
					m_path = _path;
					m_root = new JObject();
					if (File.Exists(_path)) {
						using (JsonTextReader _reader = new JsonTextReader(new StringReader(File.ReadAllText(_path))) { DateParseHandling = DateParseHandling.None })
							m_root = JObject.Load(_reader);
					}
					ParseUser.ForgetCurrent();
				}
				return m_root;
			}
		}

		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			File.WriteAllText(m_path, Root.ToString());
		}

		public static JObject Section(string _name) {
			JObject _section = Root[_name] as JObject;
			if (_section == null)
				Root[_name] = _section = new JObject();
			return _section;
		}

		// The rows of a class, for reading (an unknown class has none).
		public static JObject Rows(string _class) {
			return Section("classes")[_class] as JObject ?? new JObject();
		}

		public static JObject Table(string _class) {
			JObject _classes = Section("classes");
			JObject _table = _classes[_class] as JObject;
			if (_table == null)
				_classes[_class] = _table = new JObject();
			return _table;
		}

		public static string NewId(int _length) {
			const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			char[] _id = new char[_length];
			for (int i = 0; i < _length; i++)
				_id[i] = CHARS[m_random.Next(CHARS.Length)];
			return new string(_id);
		}

		// The server cannot be reached while the device is offline.
		public static bool Offline {
			get { return Application.internetReachability == NetworkReachability.NotReachable; }
		}

		public static ParseException Error(ParseException.ErrorCode _code, string _msg) {
			return new ParseException(_code, _msg);
		}

		public static ParseException OfflineError() {
			return Error(ParseException.ErrorCode.ConnectionFailed, "The server could not be reached.");
		}

		// Values come back as the server gives them: whole numbers as long, other numbers as double.
		public static object ToValue(JToken _token) {
			switch (_token.Type) {
			case JTokenType.Integer: return _token.Value<long>();
			case JTokenType.Float: return _token.Value<double>();
			case JTokenType.Boolean: return _token.Value<bool>();
			case JTokenType.Null: return null;
			case JTokenType.String: return (string)_token;
			case JTokenType.Array:
				List<object> _list = new List<object>();
				foreach (JToken _item in _token)
					_list.Add(ToValue(_item));
				return _list;
			case JTokenType.Object:
				Dictionary<string, object> _dict = new Dictionary<string, object>();
				foreach (JProperty _prop in ((JObject)_token).Properties())
					_dict[_prop.Name] = ToValue(_prop.Value);
				return _dict;
			default: return _token.ToString();
			}
		}

		public static JToken ToToken(object _value) {
			return _value == null ? JValue.CreateNull() : JToken.FromObject(_value);
		}
	}
}
