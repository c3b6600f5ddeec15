// Stand-in for the Unity engine: PlayerPrefs, kept as playerprefs.json in the data folder (read on first use, written on Save and on quit).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_data;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, object> Data {
			get {
				if(s_data == null) {
					s_data = new Dictionary<string, object>();
					if(File.Exists(FilePath)) {
						foreach(JProperty _p in JObject.Parse(File.ReadAllText(FilePath)).Properties()) {
							switch(_p.Value.Type) {
							case JTokenType.Integer:
								s_data[_p.Name] = (int)_p.Value;
								break;
							case JTokenType.Null:
								s_data[_p.Name] = null;
								break;
							default:
								s_data[_p.Name] = (string)_p.Value;
								break;
							}
						}
					}
				}
				return s_data;
			}
		}

		internal static void ClearCache() { s_data = null; }

		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object _v) && _v is int _i ? _i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object _v) && (_v == null || _v is string) ? (string)_v : defaultValue; }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save() {
			if(s_data == null) {
				return;
			}
			JObject _json = new JObject();
			foreach(KeyValuePair<string, object> _kv in s_data) {
				_json[_kv.Key] = _kv.Value == null ? JValue.CreateNull() : new JValue(_kv.Value);
			}
			File.WriteAllText(FilePath, _json.ToString());
		}
	}
}
