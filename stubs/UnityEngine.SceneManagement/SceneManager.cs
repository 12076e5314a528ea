// Stand-in for Unity's SceneManager and Scene: a scene is built by code that the host registers under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly SceneManager.Data m_Data;
		internal Scene(SceneManager.Data data) { m_Data = data; }
		public string name => m_Data?.name;
		public bool isLoaded => m_Data != null && m_Data.loaded;
		public int rootCount => isLoaded ? m_Data.roots.Count : 0;
		public bool IsValid() => m_Data != null;
	}

	public static class SceneManager
	{
		internal class Data { public string name; public bool loaded = true; public readonly List<Transform> roots = new List<Transform>(); }

		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<(string, AsyncOperation)> s_Loads = new List<(string, AsyncOperation)>();
		static Data s_Active, s_Kept;
		internal static Data Active => s_Active ?? (s_Active = new Data { name = "" });
		internal static Data Kept => s_Kept ?? (s_Kept = new Data { name = "DontDestroyOnLoad" });

		internal static IEnumerable<Data> Loaded
		{
			get { if (s_Active != null) yield return s_Active; if (s_Kept != null) yield return s_Kept; }
		}

		// [host] Registers the code that builds a scene's objects; registrations survive Host.Reset.
		public static void RegisterScene(string name, Action build) => s_Builders[name] = build;

		// [host] Unloads the active scene (roots not kept by DontDestroyOnLoad) and builds the named one now.
		public static void LoadScene(string sceneName)
		{
			var build = s_Builders[sceneName];
			if (s_Active != null)
			{
				s_Active.loaded = false;
				foreach (var r in s_Active.roots.ToArray()) Object.Kill(r.gameObject);
				Object.Sweep();
			}
			s_Active = new Data { name = sceneName };
			build();
		}

		// Loaded at the start of the next frame; the operation is done at the end of that frame.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!s_Builders.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' is not registered"); return null; }
			var op = new AsyncOperation();
			s_Loads.Add((sceneName, op));
			return op;
		}

		internal static List<AsyncOperation> LoadPending()
		{
			var ops = new List<AsyncOperation>();
			var loads = s_Loads.ToArray();
			s_Loads.Clear();
			foreach (var (name, op) in loads) { LoadScene(name); ops.Add(op); }
			return ops;
		}

		internal static void Reset() { s_Active = s_Kept = null; s_Loads.Clear(); }
	}
}
