// Stand-in for Unity's Object: a registry of live objects, Instantiate, deferred Destroy, messages by name, ScriptableObject, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> s_All = new List<Object>();
		internal static readonly List<Object> s_ToDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static int s_NextId;
		int m_Id = ++s_NextId;
		internal bool m_Dead;

		public Object() { s_All.Add(this); }
		public virtual string name { get; set; } = "";
		public int GetInstanceID() => m_Id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => this == o as Object;
		public override int GetHashCode() => m_Id;
		public static implicit operator bool(Object o) => o is not null && !o.m_Dead;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		internal static List<T> Live<T>()
		{
			var l = new List<T>();
			foreach (var o in s_All) if (!o.m_Dead && o is T t) l.Add(t);
			return l;
		}

		// Calls a message (private too, base classes too) when the object declares it; exceptions are logged as Unity does.
		internal static void Send(object o, string message, params object[] args)
		{
			var type = o.GetType();
			if (!s_Methods.TryGetValue((type, message), out var m))
			{
				for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
					m = Array.Find(t.GetMethods(Any), x => x.Name == message);
				s_Methods[(type, message)] = m;
			}
			if (m == null) return;
			int n = m.GetParameters().Length;
			if (n != 0 && n != args.Length) return;
			try
			{
				if (m.Invoke(o, n == 0 ? null : args) is IEnumerator e && o is MonoBehaviour b) b.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
		}

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy.m_Id = ++s_NextId;
				copy.name = original.name + "(Clone)";
				s_All.Add(copy);
				if (copy is ScriptableObject) { Send(copy, "Awake"); Send(copy, "OnEnable"); }
				return (T)copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = Clone(src, parent, map, true);
			foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			root.name = src.name + "(Clone)";
			if (parent is null) root.transform.localPosition = src.transform.position;
			root.SetActive(src.activeSelf);
			return (T)map[original];
		}

		// The copy is built inactive, so that Awake runs once every field is copied.
		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, bool root)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, m_Active = false };
			map[src] = g;
			foreach (var c in src.m_Components)
				map[c] = c is RectTransform ? g.AddComponent<RectTransform>() : c is Transform ? g.transform : g.AddComponent(c.GetType());
			g.transform.SetParent(parent, false);
			foreach (var ch in src.transform.m_Children.ToArray()) Clone(ch.gameObject, g.transform, map, false);
			if (!root) g.m_Active = src.activeSelf;
			return g;
		}

		// Copies what Unity serializes: public or [SerializeField] fields of serializable types; the rest keep their initializers.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Any))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serialized(f.FieldType))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static bool Serialized(Type t) => t.IsArray ? Serialized(t.GetElementType())
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serialized(t.GetGenericArguments()[0])
			: t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly
			|| t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) r.Add(CopyValue(e, map));
				return r;
			}
			var c = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, c, map);
			return c;
		}

		public static void Destroy(Object obj) { if (obj && !s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj); }

		internal static void DestroyPending()
		{
			while (s_ToDestroy.Count > 0)
			{
				var l = s_ToDestroy.ToArray();
				s_ToDestroy.Clear();
				foreach (var o in l) Kill(o);
			}
			Sweep();
		}

		internal static void Sweep() => s_All.RemoveAll(o => o.m_Dead);

		internal static void Kill(Object o)
		{
			if (o.m_Dead) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) g.Propagate(false);
				g.transform.Siblings.Remove(g.transform);
				g.Die();
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently ignored here; Unity also refuses it but logs
				// an error saying to destroy the GameObject instead.
				if (c is Transform) return;
				if (c.gameObject.activeInHierarchy) c.Activated(false);
				c.gameObject.m_Components.Remove(c);
				c.Die();
			}
			else o.m_Dead = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var t = (target as GameObject ?? (target as Component)?.gameObject)?.transform.root;
			if (t is null) return;
			t.Siblings.Remove(t);
			t.gameObject.m_Scene = SceneManager.Kept;
			SceneManager.Kept.roots.Add(t);
		}

		public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }

		public static T[] FindObjectsOfType<T>() where T : Object
			=> Live<T>().FindAll(o => o is Component c ? c.gameObject.activeInHierarchy : !(o is GameObject g) || g.activeInHierarchy).ToArray();
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Send(o, "Awake");
			Send(o, "OnEnable");
			return o;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Gives only the live objects in the registry, inactive ones included; Unity also returns
		/// loaded assets and hidden objects.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live<T>().ToArray();
	}
}
