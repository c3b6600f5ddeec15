// Stand-in for the localization plug-in: strings from Resources/Languages/<code>.json, the chosen language kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public enum LanguageCode
{
	EN, DE
}

public class LanguageSettings
{
	public string defaultLangCode = "EN";
}

public static class Language
{
	private const string PREF_KEY = "LANG";
	private const string DEFAULT_SHEET = "default";

	public static LanguageSettings settings = new LanguageSettings();

	// Per language: sheet -> key -> text; null when the language has no file.
	private static readonly Dictionary<LanguageCode, Dictionary<string, Dictionary<string, string>>> m_tables = new Dictionary<LanguageCode, Dictionary<string, Dictionary<string, string>>>();

	public static string Get(string key) {
		return Get(key, DEFAULT_SHEET);
	}

	// A key the sheet does not hold comes back as the key.
	public static string Get(string key, string sheet) {
		Dictionary<string, Dictionary<string, string>> _table = Table(CurrentLanguage());
		Dictionary<string, string> _sheet;
		string _text;
		if (_table != null && _table.TryGetValue(sheet, out _sheet) && _sheet.TryGetValue(key, out _text))
			return _text;
		return key;
	}

	public static LanguageCode CurrentLanguage() {
		LanguageCode _code;
		if (Enum.TryParse(PlayerPrefs.GetString(PREF_KEY, settings.defaultLangCode), out _code))
			return _code;
		return (LanguageCode)Enum.Parse(typeof(LanguageCode), settings.defaultLangCode);
	}

	public static void SwitchLanguage(LanguageCode code) {
		PlayerPrefs.SetString(PREF_KEY, code.ToString());
		PlayerPrefs.Save();
	}

	private static Dictionary<string, Dictionary<string, string>> Table(LanguageCode _code) {
		Dictionary<string, Dictionary<string, string>> _table;
		if (!m_tables.TryGetValue(_code, out _table)) {
			TextAsset _asset = Resources.Load("Languages/" + _code) as TextAsset;
			if (_asset != null)
				_table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(_asset.text);
			m_tables[_code] = _table;
		}
		return _table;
	}
}
