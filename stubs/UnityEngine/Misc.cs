// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, Random and the inspector attributes.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => Engine.s_inFixed ? fixedDeltaTime : Engine.FrameTime * Engine.s_timeScale;
		public static float smoothDeltaTime => deltaTime;
		public static float unscaledDeltaTime => Engine.FrameTime;
		/// <summary>
		/// Fixed steps are always as long as a frame in this stub and can't be set, while Unity
		/// keeps a separate, settable fixed timestep.
		/// </summary>
		public static float fixedDeltaTime => Engine.FrameTime;
		public static float realtimeSinceStartup => (float)Engine.s_unscaledTime;
		public static float timeScale { get { return Engine.s_timeScale; } set { Engine.s_timeScale = Math.Max(0f, value); } }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.s_keysDown.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The stub always reports a fixed 1080 by 1920 screen, while Unity reports the real
		/// display size.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum RuntimePlatform { Android = 11 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		// The data folder: $GAME_DATA_DIR, else .gamedata in the working folder.
		public static string persistentDataPath {
			get {
				string _dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				_dir = Path.GetFullPath(string.IsNullOrEmpty(_dir) ? ".gamedata" : _dir);
				Directory.CreateDirectory(_dir);
				return _dir;
			}
		}
		/// <summary>
		/// The stub always reports Android, whatever it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => Engine.Reachability;
		/// <summary>
		/// The stub only prints the URL and opens nothing.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("[Application] OpenURL " + url); }
		public static void Quit() {
			Console.Out.WriteLine("[Application] Quit");
			Engine.s_quitRequested = true;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
		public static void LogWarningFormat(string format, params object[] args) { Write("[Warning] ", string.Format(format, args)); }
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();
		public static int Range(int min, int max) { return min >= max ? min : s_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }
}
