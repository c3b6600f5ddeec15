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
		public static float fixedDeltaTime => Engine.FrameTime;
		public static float time => (float)(Engine.s_inFixed ? Engine.s_fixedTime : Engine.s_time);
		public static float fixedTime => (float)Engine.s_fixedTime;
		public static float unscaledTime => (float)Engine.s_unscaledTime;
		public static float realtimeSinceStartup => (float)Engine.s_unscaledTime;
		public static int frameCount => Engine.s_frameCount;
		public static float timeScale { get { return Engine.s_timeScale; } set { Engine.s_timeScale = Math.Max(0f, value); } }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.s_keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.s_keysUp.Contains(key); }
	}

	public static class Screen
	{
		public static int width => Engine.s_screenWidth;
		public static int height => Engine.s_screenHeight;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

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
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static NetworkReachability internetReachability => Engine.Reachability;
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
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogError(object message, Object context) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
		public static void LogException(Exception exception, Object context) { Write("[Exception] ", exception); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("[Warning] ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("[Error] ", string.Format(format, args)); }
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();
		public static int Range(int min, int max) { return min >= max ? min : s_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
		public static float value => (float)s_random.NextDouble();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() : this(8f) { }
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
