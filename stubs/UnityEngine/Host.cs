// Stand-in for the Unity player: the frame loop and the typed commands that play the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Each frame advances time by exactly this step, where Unity measures real elapsed time;
		/// "wait 0.1" therefore runs 3 frames and "wait 1" runs 30.
		/// </summary>
		const float FrameTime = 1f / 30;
		static readonly HashSet<string> s_Noisy = new HashSet<string> { "transform", "gameObject", "name", "tag", "isActiveAndEnabled", "root" };

		public static void Run(TextReader input, TextWriter output)
		{
			SceneManager.LoadScene("main_menu");
			Frame();
			string line;
			while ((line = input.ReadLine()) != null)
				if (line.Trim().Length > 0) { output.Write(Execute(line)); output.Flush(); }
			Application.Quit();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			var loads = SceneManager.LoadPending();
			foreach (var b in Behaviours()) if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Object.Send(b, "Start"); }
			foreach (var a in Object.Live<NavMeshAgent>()) a.Move();
			// Physics steps once per frame here, whereas Unity steps physics on its own fixed
			// timestep, zero or more times per frame.
			Physics.Step();
			foreach (var b in Behaviours()) if (b.m_Started && b.isActiveAndEnabled) Object.Send(b, "Update");
			foreach (var c in Coroutine.s_All.ToArray()) if (c.Ready(false)) c.Step();
			foreach (var b in Behaviours()) if (b.m_Started && b.isActiveAndEnabled) Object.Send(b, "LateUpdate");
			// Sent to every active, enabled behaviour whose object has a MeshRenderer, each frame,
			// whereas Unity sends it only when a camera is about to render that object.
			foreach (var b in Behaviours()) if (b.isActiveAndEnabled && b.GetComponent<MeshRenderer>()) Object.Send(b, "OnWillRenderObject");
			foreach (var c in Coroutine.s_All.ToArray()) if (c.Ready(true)) c.Step();
			Object.DestroyPending();
			Coroutine.s_All.RemoveAll(c => c.m_Done);
			foreach (var op in loads) op.isDone = true;
			Input.s_Down = Input.s_Up = false;
		}

		static List<MonoBehaviour> Behaviours() => Object.Live<MonoBehaviour>().FindAll(b => b.gameObject is not null);

		public static void Wait(float seconds) { for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame(); }

		// Runs one command, then one frame; returns what the command printed.
		public static string Execute(string line)
		{
			var w = new StringWriter(CultureInfo.InvariantCulture);
			try { Command(line.Trim(), w); }
			catch (Exception e) { w.WriteLine("error: " + e.Message); Debug.LogException(e); }
			Frame();
			return w.ToString();
		}

		static void Command(string line, TextWriter w)
		{
			int space = line.IndexOf(' ');
			string name = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			GameObject go;
			PointerEventData data;
			switch (name)
			{
				case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
				case "tap":
					Input.mousePosition = new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), 0);
					Input.s_Down = Input.s_Held = true;
					Frame();
					Input.s_Up = true;
					Input.s_Held = false;
					Frame();
					break;
				case "click":
					if (!(go = Target(rest, w))) break;
					// The target is named by path, not found by a raycast from the screen, so
					// anything covering it does not block the click, unlike Unity's event system.
					data = Pointer(go);
					Dispatch<IPointerDownHandler>(go, h => h.OnPointerDown(data));
					Dispatch<IPointerUpHandler>(go, h => h.OnPointerUp(data));
					Dispatch<IPointerClickHandler>(go, h => h.OnPointerClick(data));
					break;
				case "enter": if (go = Target(rest, w)) Dispatch<IPointerEnterHandler>(go, h => h.OnPointerEnter(Pointer(go))); break;
				case "exit": if (go = Target(rest, w)) Dispatch<IPointerExitHandler>(go, h => h.OnPointerExit(Pointer(go))); break;
				case "drag":
					GameObject from = Target(a.ElementAtOrDefault(0), w), to = from ? Target(a.ElementAtOrDefault(1), w) : null;
					if (!to) break;
					data = Pointer(from);
					data.pointerDrag = from;
					data.dragging = true;
					Dispatch<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
					Dispatch<IDragHandler>(from, h => h.OnDrag(data));
					Dispatch<IPointerEnterHandler>(to, h => h.OnPointerEnter(data));
					Dispatch<IDropHandler>(to, h => h.OnDrop(data));
					Dispatch<IPointerExitHandler>(to, h => h.OnPointerExit(data));
					Dispatch<IEndDragHandler>(from, h => h.OnEndDrag(data));
					break;
				case "type":
					if (!(go = Target(a.ElementAtOrDefault(0), w))) break;
					var field = go.GetComponent<InputField>();
					// The whole string is set at once, so onValueChanged fires a single time
					// instead of once per typed character as in Unity.
					if (field) field.text = rest.Substring(a[0].Length).TrimStart(' ');
					else w.WriteLine("error: no InputField on " + a[0]);
					break;
				case "choose":
					if (!(go = Target(a.ElementAtOrDefault(0), w))) break;
					var dropdown = go.GetComponent<Dropdown>();
					if (dropdown) dropdown.value = int.Parse(a[1], CultureInfo.InvariantCulture);
					else w.WriteLine("error: no Dropdown on " + a[0]);
					break;
				case "screen":
					foreach (var s in SceneManager.Loaded.ToArray())
						foreach (var r in s.roots.ToArray())
							foreach (var t in r.gameObject.GetComponentsInChildren<Text>())
								if (t.isActiveAndEnabled) w.WriteLine(Path(t.gameObject) + ": " + (t.text ?? "").Replace("\n", "\\n"));
					break;
				case "inspect":
					if (!(go = Find(rest))) { w.WriteLine("error: no object " + rest); break; }
					w.WriteLine("GameObject\n  activeSelf = " + Show(go.activeSelf) + "\n  activeInHierarchy = " + Show(go.activeInHierarchy) + "\n  tag = " + go.tag + "\n  layer = " + go.layer);
					foreach (var c in go.GetComponents<Component>()) Inspect(c, w);
					break;
				default: w.WriteLine("error: unknown command " + name); break;
			}
		}

		static PointerEventData Pointer(GameObject go)
			=> new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = go.transform.position };

		static GameObject Target(string path, TextWriter w)
		{
			var go = path == null ? null : Find(path);
			if (!go) w.WriteLine("error: no object " + path);
			else if (!go.activeInHierarchy) { w.WriteLine("error: " + path + " is inactive"); return null; }
			return go;
		}

		// As Unity's event system: the active and enabled handlers of the object, else of its nearest ancestor that has some.
		static void Dispatch<T>(GameObject go, Action<T> call)
		{
			for (var t = go.transform; t is not null; t = t.parent)
			{
				var handlers = Array.FindAll(t.gameObject.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
				foreach (var h in handlers) call(h);
				if (handlers.Length > 0) return;
			}
		}

		static void Inspect(Component c, TextWriter w)
		{
			var type = c.GetType();
			w.WriteLine(type.Name);
			foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) w.WriteLine("  " + f.Name + " = " + Show(f.GetValue(c)));
			foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!p.CanRead || p.GetIndexParameters().Length > 0 || s_Noisy.Contains(p.Name)) continue;
				string value;
				try { value = Show(p.GetValue(c)); }
				catch (TargetInvocationException e) { value = "error: " + e.InnerException.Message; }
				w.WriteLine("  " + p.Name + " = " + value);
			}
		}

		static string Show(object v)
		{
			switch (v)
			{
				case null: return "null";
				case Object o: return o ? o.name : "null";
				case string s: return s;
				case bool b: return b ? "true" : "false";
				case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
				case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
				default: return v.ToString();
			}
		}

		// The object at a name path from its root ("a/b/c"), inactive ones too, in the loaded scenes and the kept one;
		// "row#2" is the third of the siblings named "row".
		public static GameObject Find(string path)
		{
			List<Transform> level = SceneManager.Loaded.SelectMany(s => s.roots).ToList();
			Transform t = null;
			foreach (var part in path.Split('/'))
			{
				int hash = part.LastIndexOf('#'), n = 0;
				string name = hash < 0 || !int.TryParse(part.Substring(hash + 1), out n) ? part : part.Substring(0, hash);
				if ((t = level.Where(c => c.name == name).ElementAtOrDefault(hash < 0 ? 0 : n)) is null) return null;
				level = t.m_Children;
			}
			return t?.gameObject;
		}

		public static string Path(GameObject go)
		{
			var t = go.transform;
			int n = t.Siblings.TakeWhile(c => c != t).Count(c => c.name == t.name);
			return (t.parent is null ? "" : Path(t.parent.gameObject) + "/") + go.name + (n > 0 ? "#" + n : "");
		}

		// For tests: destroys every object and clears the stand-in's state; registered scene builders stay.
		public static void Reset()
		{
			foreach (var s in SceneManager.Loaded.ToArray()) { s.loaded = false; foreach (var r in s.roots.ToArray()) Object.Kill(r.gameObject); }
			foreach (var o in Object.s_All) o.m_Dead = true;
			Object.s_All.Clear();
			Object.s_ToDestroy.Clear();
			Coroutine.s_All.Clear();
			Yarn.Unity.Example.ExampleDialogueUI.ClearEvents();
			Physics.s_Inside.Clear();
			SceneManager.Reset();
			QualitySettings.Reset();
			Time.timeScale = 1f;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.frameCount = 0;
			Input.mousePosition = Vector3.zero;
			Input.s_Down = Input.s_Up = Input.s_Held = false;
		}
	}
}
