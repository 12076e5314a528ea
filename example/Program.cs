// The start: registers the scenes Unity would load, then runs the stand-in host on typed commands.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		// Profiles and saves of the example live beside it, apart from the tests' and the user's.
		// (ApplicationData is empty unless its folder exists.)
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "home")).FullName);
		RegisterScenes();
		// End of input quits sooner than a user could close the game: first SaveThread (a background thread) ends the save it writes.
		Application.quitHandler = () =>
		{
			var thread = SaveThreadField<Thread>("m_Thread");
			var tasks = SaveThreadField<ICollection>("m_Tasks");
			while (tasks.Count > 0 || (thread.ThreadState & ThreadState.WaitSleepJoin) == 0) Thread.Sleep(10);
			Environment.Exit(0);
		};
		Host.Run(Console.In, Console.Out);
	}

	// A field of SaveLoadManager's SaveThread (the game keeps it private).
	static T SaveThreadField<T>(string name)
	{
		object saver = typeof(SaveLoadManager).GetField("m_SaveThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return (T)saver.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saver);
	}

	public static void RegisterScenes()
	{
		SceneManager.RegisterScene("main_menu", MainMenuScene.Build);
		SceneManager.RegisterScene("cutscene", CutsceneScene.Build);
		SceneManager.RegisterScene("main_screen", MainScreenScene.Build);
	}
}
