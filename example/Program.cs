// The start: registers the scenes Unity would load, then runs the stand-in host on typed commands.
using System;
using System.IO;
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
		Host.Run(Console.In, Console.Out);
	}

	public static void RegisterScenes()
	{
		SceneManager.RegisterScene("main_menu", MainMenuScene.Build);
		SceneManager.RegisterScene("cutscene", CutsceneScene.Build);
		SceneManager.RegisterScene("main_screen", MainScreenScene.Build);
	}
}
