using UnityEngine;

public class BehaviourSingleton<T> : MonoBehaviour where T : Object
{
	static T m_Instance;

	// The scene's T, inactive ones too; assets (no loaded scene) are skipped.
	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = null;
				foreach (T candidate in Resources.FindObjectsOfTypeAll<T>())
				{
					if ((candidate as Component).gameObject.scene.rootCount > 0)
					{
						m_Instance = candidate;
						break;
					}
				}
			}
			return m_Instance;
		}
	}
}
