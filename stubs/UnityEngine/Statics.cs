// Stand-in for Unity's Time, Input, Debug, Application, Screen and QualitySettings; the host sets time and input.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static bool s_Down, s_Up, s_Held;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is tracked; any other button reads false, where Unity reports the right
		/// and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
	}

	public static class Application
	{
		public static string companyName => "Company";
		public static string productName => "Game";
		// [host] When set (tests), Quit calls it instead of ending the process.
		public static Action quitHandler;
		public static void Quit() { if (quitHandler != null) quitHandler(); else Environment.Exit(0); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed here; Unity reports the actual window.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class QualitySettings
	{
		static int s_Level;
		public static void SetQualityLevel(int index) => s_Level = index;
		public static int GetQualityLevel() => s_Level;
		public static int vSyncCount { get; set; }
		internal static void Reset() { s_Level = 0; vSyncCount = 0; }
	}
}
