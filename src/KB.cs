/*
 * Maps each key action to one KeyCode; binding the same action again replaces the earlier code.
 */
using System.Collections.Generic;
using UnityEngine;

public static class KB
{
	public enum KeyTypes
	{
		Pause,
		Acceleration,
		Book,
		Inventory
	}

	static Dictionary<KeyTypes, KeyCode> m_Keys = new Dictionary<KeyTypes, KeyCode>();

	public static void BindKey(KeyTypes key, KeyCode code)
	{
		m_Keys[key] = code;
	}
}
