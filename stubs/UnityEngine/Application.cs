// Stand-in for Unity's Application, Time, Screen, Debug and device information.
// Rule 3: each frame advances Time.time by 1/Application.targetFrameRate (30 when <= 0), scaled by
// Time.timeScale. Rule 10: Debug.Log and friends print to standard output (StandIn.Engine.Out).
// Rule 11: AndroidJavaClass/AndroidJavaObject return further stand-ins so call chains run; the
// package's versionName is Application.version, the internal storage path persistentDataPath; no
// other app is installed (getLaunchIntentForPackage gives null).
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		// The build's version (a player setting): GAME_APP_VERSION, else 1.0.0.
		public static string version => Environment.GetEnvironmentVariable("GAME_APP_VERSION") is string v && v != "" ? v : "1.0.0";
		/// <summary>
		/// Fixed value: always reachable over a local network, whatever the host's connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static event LogCallback logMessageReceived;
		public static string persistentDataPath
		{
			get
			{
				var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				d = Path.GetFullPath(string.IsNullOrEmpty(d) ? "GameData" : d);
				Directory.CreateDirectory(d);
				return d;
			}
		}
		/// <summary>
		/// Only logged; unlike Unity, no browser or app is opened.
		/// </summary>
		public static void OpenURL(string url) => Engine.Log("Application.OpenURL: " + url);
		/// <summary>
		/// Unlike Unity, the player keeps running: the call only logs and sets
		/// Engine.QuitRequested.
		/// </summary>
		public static void Quit() { Engine.Log("Application.Quit"); Engine.QuitRequested = true; }
		internal static void Raise(string condition, string stack, LogType type) => logMessageReceived?.Invoke(condition, stack, type);
	}

	public static class Time
	{
		static double t, real;
		public static float time => (float)t;
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup => (float)real;
		public static float timeScale { get; set; } = 1f;
		internal static void Reset() { t = real = 0; deltaTime = 0; timeScale = 1f; }
		internal static void Advance()
		{
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			deltaTime = step * timeScale;
			t += deltaTime;
			// realtimeSinceStartup follows the same unscaled step, not the wall clock as in Unity.
			real += step;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size, unlike Unity, which reports the actual display or window.
		/// </summary>
		public static int width => 640;
		public static int height => 1136;
	}

	public static class QualitySettings { public static int vSyncCount { get; set; } = 1; }
	public static class SystemInfo
	{
		public static string deviceModel => "StandIn";
		public static string operatingSystem => Environment.OSVersion.ToString();
	}

	public static class Debug
	{
		public static bool isDebugBuild => Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1";
		static void Write(LogType type, string text, string stack)
		{
			Engine.Log(type switch { LogType.Warning => "Warning: ", LogType.Error => "Error: ", _ => "" } + text + (stack != "" ? "\n" + stack : ""));
			Application.Raise(text, stack, type);
		}
		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", "");
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");
		public static void LogError(object message, Object context) => LogError(message);
		// The stack as Unity shows it: the script's frames, without the stand-in's reflection calls.
		public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().FullName}: {exception.Message}",
			string.Join("\n", (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_") && !l.Contains(" UnityEngine.StandIn."))).TrimEnd());
		public static void LogException(Exception exception, Object context) => LogException(exception);
		/// <summary>
		/// Only logged; Unity pauses the editor here.
		/// </summary>
		public static void Break() => Engine.Log("Debug.Break");
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		static T Answer<T>(string name)
		{
			if (name == "getLaunchIntentForPackage") return default;	// no other app is installed on the device
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			if (typeof(T) == typeof(string) && name == "versionName") return (T)(object)Application.version;
			if (typeof(T) == typeof(string) && name.Contains("InternalStoragePath")) return (T)(object)Application.persistentDataPath;
			return default;
		}
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public T Get<T>(string fieldName) => Answer<T>(fieldName);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
