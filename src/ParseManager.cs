/*
 * Fetches a remote config record for the Android OS through Parse, deserializes its JSON Data
 * field into the config object, and later uses it to offer an update dialog. GetParseConfig polls
 * the query task every half second for at most six checks, then marks the check done whether the
 * config loaded, failed or timed out. checkUpdateVersion should run after that check; it prompts
 * at most once per instance, and apart from accepting the update each of its paths ends by running
 * and clearing the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Parse;

/// <summary>
/// Shape of the JSON stored in the remote Data field; VERSION_CONTENT maps a language code to the
/// update message.
/// </summary>
public class MobfishConfig 
{
	public int VERSION_CODE;
	public string VERSION_STR;
	public Dictionary<string, string> VERSION_CONTENT;
}

public class ParseManager : MonoSingleton<ParseManager>
{
	protected override void init ()
	{
		DontDestroyOnLoad(gameObject);

		m_checkVersionDone = false;
		m_parseConfigLoaded = false;

		m_isUpdateVersionChecked = false;

		PFAgent.createInstanceIfNeed();
	}
	
#region "Global Accessor Member"

	public bool m_checkVersionDone {get; protected set;}
	public bool m_parseConfigLoaded {get; protected set;}
	public bool m_isUpdateVersionChecked {get; protected set;}

	public MobfishConfig Configuration
	{
		get { return m_currentConfigStruct; }
	}
#endregion	// Global Accessor Member

	private const int CONFIG_WAIT_COUNT = 6;

	protected MobfishConfig m_currentConfigStruct;
	protected  GlobalDefination.onVoidFunction m_checkUpdateCallback;

	public void GetParseConfig()
	{
		// Once a check has finished, later calls do nothing, so the config is fetched once per
		// instance.
		if (m_checkVersionDone)
			return;
		
		StartCoroutine(GetParseConfigCoroutine());
	}

	private IEnumerator GetParseConfigCoroutine()
	{
		string _os = string.Empty;
		string _errorMsg = string.Empty;
		Task<ParseObject> tsk = null;
		
		int count = 0;

		_os = "Android";
		
		ParseException.ErrorCode _pErr;
		
		try
		{
		var query = new ParseQuery<ParseObject>("MOBFISH_CONFIG").WhereEqualTo("OS", _os);

		tsk = query.FirstOrDefaultAsync();
		
		}
		catch
		{
			m_checkVersionDone = true;
			m_parseConfigLoaded = false;
		}

		if (tsk == null)
			yield break;

		// At most six half-second waits, so roughly three seconds before giving up.
		while(!tsk.IsCompleted && count < CONFIG_WAIT_COUNT)
		{
			yield return new WaitForSeconds(0.5f);
			count++;
		}

		// A task still running after the wait window counts as a timeout.
		if ( tsk.IsCompleted )
		{
			if (PFAgent.checkTaskComplete(tsk, out _pErr, out _errorMsg) == PFCode.SUCC && tsk.Result != null)
			{
				var data = tsk.Result.Get<string>("Data");

				m_currentConfigStruct = JsonConvert.DeserializeObject<MobfishConfig>(data);
				
				m_checkVersionDone = true;
				m_parseConfigLoaded = true;			
			}
			else
			{
			// error handle callback
				m_currentConfigStruct = null;
				
				m_checkVersionDone = true;
				m_parseConfigLoaded = false;						
			}
		}
		else
		{
			// custom error handle
			m_currentConfigStruct = null;
			
			m_checkVersionDone = true;
			m_parseConfigLoaded = false;
		}
	}

	public void checkUpdateVersion(GlobalDefination.onVoidFunction _doneCallback)
	{
		m_checkUpdateCallback = _doneCallback;

		// The flag is set before the config is examined, so a call made before the config loads
		// uses up the single prompt and only runs the callback.
		if (!m_isUpdateVersionChecked)
		{
			m_isUpdateVersionChecked = true;
			if (m_parseConfigLoaded)
			{
                string msg = string.Empty;
				string title = Configuration.VERSION_STR;

				// The message falls back from the current language to the default language code,
				// and stays empty if neither key exists.
				if (Configuration.VERSION_CONTENT.ContainsKey(Language.CurrentLanguage().ToString()))
				{
                        msg = Configuration.VERSION_CONTENT[Language.CurrentLanguage().ToString()];
				}
				else if (Configuration.VERSION_CONTENT.ContainsKey(Language.settings.defaultLangCode))
				{
                        msg = Configuration.VERSION_CONTENT[Language.settings.defaultLangCode];
				}

				if (Configuration.VERSION_CODE > 16)
				{
				Debug.Log("New Version Found!");

                // Turns escaped backslash-n sequences from the JSON text into real line breaks for
                // the dialog.
                msg = msg.Replace(@"\n", "\n");

                PluginAgent.Instance.callDialogBox(string.Format(Language.Get("POP_TITLE_NEW_VERSION", "in_game"), title), msg, Language.Get("UI_UPDATE", "in_game"), Language.Get("UI_LATER", "in_game"), onUpdateVersionReturn, true);
				}
				else
				{
					onCheckUpdateDone();
				}
			}
			else
			{
				onCheckUpdateDone();
			}
		}
		else
		{
			onCheckUpdateDone();
		}
	}

	private void onUpdateVersionReturn(bool _yes)
	{
		if (_yes)
		{
			Application.OpenURL("market://details?id=com.example.mobfish");
			Application.Quit();
		}
		else
		{
			onCheckUpdateDone();
		}
	}

	private void onCheckUpdateDone()
	{
		if (m_checkUpdateCallback != null)
		{
			m_checkUpdateCallback();
			m_checkUpdateCallback = null;
		}
	}
}
