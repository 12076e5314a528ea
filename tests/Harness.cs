// The shared test setup: one world, run one test at a time, each on a fresh main menu and saves folder.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness
{
	static Harness()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
		Application.quitHandler = () => { };
		Program.RegisterScenes();
	}

	protected Harness()
	{
		Host.Reset();
		SaveLoadManager.m_Path = NewFolder() + "/";
		SaveLoadData.VERSION = SaveLoadData.LAST_VERSION;
		SceneManager.LoadScene("main_menu");
		Host.Frame();
	}

	static string NewFolder() => Directory.CreateTempSubdirectory("game-test-").FullName;

	// Runs typed commands as the example's user types them; returns what they printed.
	protected static string Run(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output += Host.Execute(c);
		return output;
	}

	protected static GameObject Find(string path)
	{
		GameObject go = Host.Find(path);
		Assert.True(go, "no object " + path);
		return go;
	}

	protected static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
}
