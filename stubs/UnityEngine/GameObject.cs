// Stand-in for Unity's GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal SceneManager.Data m_Scene;
		Transform m_Transform;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			m_Components.Add(m_Transform = new Transform { m_GameObject = this });
			m_Scene = SceneManager.Active;
			m_Scene.roots.Add(m_Transform);
		}

		public Transform transform => m_Transform;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool CompareTag(string tag) => this.tag == tag;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);
		public Scene scene => new Scene(m_Transform.root.gameObject.m_Scene);

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) Propagate(value);
		}

		internal void Propagate(bool on)
		{
			foreach (var c in m_Components.ToArray()) c.Activated(on);
			foreach (var ch in m_Transform.m_Children.ToArray()) if (ch.gameObject.m_Active) ch.gameObject.Propagate(on);
		}

		internal void Die()
		{
			foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.Die();
			foreach (var c in m_Components.ToArray()) c.Die();
			m_Dead = true;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (m_Transform is RectTransform rt) return rt;
				var r = new RectTransform { m_GameObject = this };
				m_Transform.MoveTo(r);
				m_Transform.m_Dead = true;
				return m_Components[0] = m_Transform = r;
			}
			// RequireComponent attributes are not honoured, whereas Unity would also add the
			// components a type requires.
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (activeInHierarchy) c.Activated(true);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) => m_Components.Find(type.IsInstanceOfType);
		public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive, new List<T>()).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive, new List<T>()).ToArray();
		public T GetComponentInParent<T>(bool includeInactive = false) => InParent<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent<T>(includeInactive).ToArray();

		List<T> InChildren<T>(bool inactive, List<T> into)
		{
			if (inactive || activeInHierarchy) into.AddRange(m_Components.OfType<T>());
			foreach (var ch in m_Transform.m_Children) ch.gameObject.InChildren(inactive, into);
			return into;
		}

		List<T> InParent<T>(bool inactive)
		{
			var l = new List<T>();
			for (var t = m_Transform; t is not null; t = t.m_Parent) if (inactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.m_Components.OfType<T>());
			return l;
		}

		public void SendMessage(string methodName, object value = null) { foreach (var c in m_Components.ToArray()) Send(c, methodName, value); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string tag) => m_GameObject.tag == tag;
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
		internal virtual bool Enabled => true;

		// The object became active or inactive in the hierarchy: Awake once, then OnEnable/OnDisable.
		internal void Activated(bool on)
		{
			if (on && !m_Awoken) { m_Awoken = true; Send(this, "Awake"); }
			if (Enabled) Send(this, on ? "OnEnable" : "OnDisable");
			if (!on && this is MonoBehaviour b) b.StopAllCoroutines();
		}

		internal void Die()
		{
			if (m_Awoken) Send(this, "OnDestroy");
			if (this is MonoBehaviour b) b.StopAllCoroutines();
			m_Dead = true;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal override bool Enabled => m_Enabled;
		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject.activeInHierarchy) Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public void StopAllCoroutines() { foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)this) c.m_Done = true; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		/// <summary>
		/// One stored set of angles, never combined with the parents' rotation, whereas Unity's
		/// eulerAngles are world angles.
		/// </summary>
		[SerializeField] Vector3 m_Euler;
		[field: SerializeField] public Vector3 localPosition { get; set; }
		[field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// World position is the plain sum of local positions up the chain, ignoring parent
		/// rotation and scale, unlike Unity: a child at (1,0,0) under a parent at (2,0,0) scaled by
		/// 2 is at (3,0,0) here but at (4,0,0) in Unity. SetParent with worldPositionStays likewise
		/// keeps only the position, not rotation or scale.
		/// </summary>
		public Vector3 position
		{
			get => m_Parent is null ? localPosition : m_Parent.position + localPosition;
			set => localPosition = m_Parent is null ? value : value - m_Parent.position;
		}

		// Kept in [0, 360) as Unity reports them.
		public Vector3 eulerAngles { get => m_Euler; set => m_Euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		static float Wrap(float a) { a %= 360; if (a < 0) a += 360; return a >= 360 ? 0 : a; }

		public Transform parent { get => m_Parent; set => SetParent(value); }
		public Transform root => m_Parent is null ? this : m_Parent.root;
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		internal List<Transform> Siblings => m_Parent is null ? gameObject.m_Scene.roots : m_Parent.m_Children;
		public int GetSiblingIndex() => Siblings.IndexOf(this);
		public void SetSiblingIndex(int index) { var s = Siblings; s.Remove(this); s.Insert(Mathf.Clamp(index, 0, s.Count), this); }
		/// <summary>
		/// Enumerates a copy of the children, so reparenting children inside the loop skips none,
		/// unlike Unity's enumerator, which reads children by index.
		/// </summary>
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
		public Transform FindChild(string name) => Find(name);

		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/')) if ((t = t.m_Children.Find(c => c.name == part)) is null) return null;
			return t;
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var pos = position;
			var scene = root.gameObject.m_Scene;
			bool was = gameObject.activeInHierarchy;
			Siblings.Remove(this);
			m_Parent = parent;
			if (parent is null) (gameObject.m_Scene = scene).roots.Add(this);
			else parent.m_Children.Add(this);
			if (worldPositionStays) position = pos;
			if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
		}

		internal void MoveTo(Transform r)
		{
			r.localPosition = localPosition;
			r.localScale = localScale;
			r.m_Euler = m_Euler;
			r.m_Parent = m_Parent;
			var s = Siblings;
			s[s.IndexOf(this)] = r;
			r.m_Children.AddRange(m_Children);
			foreach (var c in m_Children) c.m_Parent = r;
		}
	}

	public sealed class RectTransform : Transform
	{
		[field: SerializeField] public Vector2 sizeDelta { get; set; }
	}
}
