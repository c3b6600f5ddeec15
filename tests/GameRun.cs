using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the program through the host's own setup on a fresh data folder.
public static class GameRun
{
	public static string DataDir;

	public static void Start(Action<string> prepareData = null) {
		DataDir = Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
		// A new process: GameSystem's static pause flag starts off and no native dialog is open.
		GameSystem.setResume(false);
		AndroidDevice.OpenDialog = null;
		prepareData?.Invoke(DataDir);
		GameHost.Boot();
		Engine.Run(5f);
	}

	// A later start on the same data folder.
	public static void Restart() {
		Engine.Quit();
		GameHost.Boot();
		Engine.Run(5f);
	}

	public static string Do(params string[] lines) {
		StringWriter _out = new StringWriter();
		foreach(string _line in lines) {
			GameHost.Execute(_line, _out);
		}
		return _out.ToString();
	}

	// Runs the action and the lines with the console captured, as the host prints what the device and the stand-ins do.
	public static string Printed(Action act, params string[] lines) {
		TextWriter _old = Console.Out;
		StringWriter _out = new StringWriter();
		Console.SetOut(_out);
		try {
			act?.Invoke();
			_out.Write(Do(lines));
		} finally {
			Console.SetOut(_old);
		}
		return _out.ToString();
	}

	public static string Printed(params string[] lines) {
		return Printed(null, lines);
	}

	public static GameObject Obj(string name) {
		return GameHost.FindActive(name);
	}

	public static string Text(string path) {
		return Obj(path).GetComponent<tk2dTextMesh>().text;
	}

	public static string Text(Component root, string path) {
		return root.transform.Find(path).GetComponent<tk2dTextMesh>().text;
	}

	public static string Sprite(Component root, string path) {
		return root.transform.Find(path).GetComponent<tk2dBaseSprite>().spriteName;
	}

	public static bool Shown(Component pop) {
		return pop != null && pop.gameObject.activeSelf;
	}
}
