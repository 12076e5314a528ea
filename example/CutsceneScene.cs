// The cutscene scene: the story's intro; its skip button goes on to main_screen.
using UnityEngine;
using B = Build;

public static class CutsceneScene
{
	public static void Build()
	{
		var cutscene = B.Node("cutscene");
		B.Button("skip", cutscene.transform, () => SaveLoadController.instance.LoadSceneAsync("main_screen"));
	}
}
