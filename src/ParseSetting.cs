/*
 * Server settings kept as a ScriptableObject asset, loaded once from Resources by name. If the
 * asset is missing, an empty instance is created instead. It exposes the logging flag and the
 * server set chosen by name for debug or release builds.
 */
using UnityEngine;

public class ParseSetting : ScriptableObject
{
	private const string settingAssetsName    = "parseSettings";
	private const string settingPath          = "EvmevanPlugin/ParseFB/Resources";
    private const string settingExtension      = ".asset";
	
	private static ParseSetting instance;
	
	private static ParseSetting Instance {
		get{ 
			if(instance == null){
				instance = Resources.Load(settingAssetsName) as ParseSetting;
				if(instance == null){
					instance = ScriptableObject.CreateInstance<ParseSetting>();
				}
			}
			return instance; 
		}
	}
	
	public static bool isLogging { get{ return Instance.finalLogEnabled; }}
	
	public static ParseServerSet CurrentServerSet{
		get{
			// The loop returns the first set that matches either test. Example: sets [A, B] with
			// debug name B and release name A return A even in a debug build.
			for(int i=0; i < Instance.serverSets.Length; i++){
				if( Debug.isDebugBuild && Instance.serverSets[i].name == Instance.debugServerSet)
					return Instance.serverSets[i];
				if( Instance.serverSets[i].name == Instance.releaseServerSet)
					return Instance.serverSets[i];
			}
			
			Debug.LogWarningFormat("[ParseAgent]Parse Server Set not found!");
			// If no name matches, a warning is logged and a default ParseServerSet is returned.
			return new ParseServerSet();
		}
	}
	
	[SerializeField]
	protected ParseServerSet[] serverSets;
	
	[SerializeField, HideInInspector]
	protected string debugServerSet;
	
	[SerializeField, HideInInspector]
	protected string releaseServerSet;
	
	[SerializeField]
	protected bool finalLogEnabled;
	
}
