// What Unity's editor does when a scene is made: objects, components, UI elements and their wiring.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Node(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return Node(name, parent, active).AddComponent<T>();
	}

	public static T Asset<T>(string name) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
	{
		var b = Add<Button>(name, parent);
		Text("label", b.transform, label ?? name);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null)
	{
		var t = Add<Toggle>(name, parent);
		if (onChange != null) t.onValueChanged.AddListener(onChange);
		return t;
	}

	// The Text sits on the field's own object: the profile windows read it there.
	public static InputField Input(string name, Transform parent)
	{
		var f = Add<InputField>(name, parent);
		f.textComponent = f.gameObject.AddComponent<Text>();
		return f;
	}

	public static T Dropdown<T>(string name, Transform parent, params string[] options) where T : Dropdown
	{
		var d = Add<T>(name, parent);
		d.captionText = Text("caption", d.transform);
		foreach (var o in options) d.options.Add(new Dropdown.OptionData(o));
		d.RefreshShownValue();
		return d;
	}

	// A list whose rows are copies of an inactive template named "row"; fill sets the template up.
	public static ListView List(string name, Transform parent, Action<GameObject> fill = null)
	{
		var list = Add<ListView>(name, parent);
		list.m_Template = Node("row", list.transform, false);
		if (fill != null) fill(list.m_Template);
		return list;
	}

	// A window: starts closed, on the close stack while open.
	public static T Window<T>(string name, Transform parent) where T : Component
	{
		var go = Node(name, parent, false);
		go.AddComponent<CloseableWindow>();
		return go.AddComponent<T>();
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static T Saved<T>(GameObject go, string id) where T : Component
	{
		if (!go.GetComponent<UniqueId>()) go.AddComponent<UniqueId>().UID = id;
		return go.AddComponent<T>();
	}
}
