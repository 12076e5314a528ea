/*
 * Caches the first loaded T asset, or a fresh default instance when none is loaded.
 */
using UnityEngine;

public static class BalanceSingleton<T> where T : BalanceObject
{
	static T m_Instance;

	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				T[] loaded = Resources.FindObjectsOfTypeAll<T>();
				m_Instance = loaded.Length > 0 ? loaded[0] : ScriptableObject.CreateInstance<T>();
			}
			return m_Instance;
		}
	}
}
