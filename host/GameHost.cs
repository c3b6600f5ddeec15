// The start: does the Unity player's part and no more. It registers the build's scene list and the root
// views each scene holds (standing in for the scene files), loads scene 0, runs frames and reads typed lines.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	public static readonly string[] Scenes = {
		"SplashScreenLoading", "MainMenu", "LoadingScene", "Shop", "Collection", "InGameZone_Hazard", "InGameZone_BlueHole",
		"InGameZone_Frozen", "InGameZone_CoralBay", "Credit", "InGameZone_Journey", "InGameZone_Tutorial"
	};

	// Loads scene 0 on a fresh engine and runs its first frame.
	public static void Boot() {
		Engine.Reset();
		Engine.SetScenes(Scenes);
		Engine.SetSceneRoots("SplashScreenLoading", "Scenes/GameSystem", "MultiLanguageSetting", "Scenes/SplashLoader");
		Engine.SetSceneRoots("MainMenu", "Scenes/MainMenu");
		Engine.SetSceneRoots("LoadingScene", "Scenes/LoadingScene");
		Engine.SetSceneRoots("Shop", "Scenes/Shop");
		Engine.SetSceneRoots("Collection", "Scenes/Collection");
		Engine.SetSceneRoots("InGameZone_Hazard", "Scenes/InGameZone");
		Engine.SetSceneRoots("InGameZone_BlueHole", "Scenes/InGameZone");
		Engine.SetSceneRoots("InGameZone_Frozen", "Scenes/InGameZone");
		Engine.SetSceneRoots("InGameZone_CoralBay", "Scenes/InGameZone");
		Engine.SetSceneRoots("Credit", "Scenes/Credit");
		Engine.SetSceneRoots("InGameZone_Journey", "Scenes/InGameZone", "Scenes/Journey");
		Engine.SetSceneRoots("InGameZone_Tutorial", "Scenes/InGameZone");
		SceneManager.LoadScene(0);
		Engine.Step();
	}

	// Runs one typed line, then one second of frames. Returns false on quit.
	public static bool Execute(string line, TextWriter output) {
		string[] _words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if(_words.Length == 0) {
			return true;
		}
		string _arg = _words.Length > 1 ? _words[1].Trim() : "";
		switch(_words[0]) {
		case "tap":
			tk2dUIItem _item = FindActive(_arg)?.GetComponent<tk2dUIItem>();
			if(_item == null) {
				output.WriteLine("[host] nothing to tap: " + _arg);
			} else {
				_item.SimulateClick();
			}
			break;
		case "key":
			if(_arg == "escape") {
				Engine.PressKey(KeyCode.Escape);
			}
			break;
		case "pause":
			Engine.SetApplicationPause(true);
			break;
		case "resume":
			Engine.SetApplicationPause(false);
			break;
		case "yes":
		case "no":
			AndroidDevice.AnswerDialog(_words[0] == "yes");
			break;
		case "offline":
			Engine.Reachability = NetworkReachability.NotReachable;
			break;
		case "online":
			Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			break;
		case "wait":
			Engine.Run(float.Parse(_arg, System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "screen":
			output.Write(Screen());
			break;
		case "quit":
			Engine.Quit();
			return false;
		default:
			output.WriteLine("[host] unknown command: " + line);
			return true;
		}
		Engine.Run(1f);
		return !Engine.QuitRequested;
	}

	// The active object of that name (or path end) created last, so the top popup wins.
	public static GameObject FindActive(string name) {
		return Engine.AllObjects.LastOrDefault(o => o != null && o.activeInHierarchy && (o.name == name || PathOf(o).EndsWith("/" + name)));
	}

	// The active objects with what they show: text and sprite.
	public static string Screen() {
		StringBuilder _text = new StringBuilder("[screen] " + SceneManager.GetActiveScene().name + "\n");
		foreach(GameObject _obj in Engine.AllObjects.Where(o => o != null && o.activeInHierarchy)) {
			string _shown = "";
			tk2dTextMesh _mesh = _obj.GetComponent<tk2dTextMesh>();
			if(_mesh != null) {
				_shown += " \"" + _mesh.text + "\"";
			}
			tk2dBaseSprite _sprite = _obj.GetComponent<tk2dBaseSprite>();
			if(_sprite != null) {
				_shown += " [" + _sprite.spriteName + "]";
			}
			if(_obj.GetComponent<tk2dUIItem>() != null) {
				_shown += " (tap)";
			}
			_text.Append("  " + PathOf(_obj) + _shown + "\n");
		}
		return _text.ToString();
	}

	static string PathOf(GameObject obj) {
		return obj.transform.parent == null ? obj.name : PathOf(obj.transform.parent.gameObject) + "/" + obj.name;
	}
}
