/*
 * Stores the chosen language; changing it updates only m_Language on this object.
 */
using UnityEngine;

public class Localization : BehaviourSingleton<Localization>
{
	public SystemLanguage m_Language;

	public void ChangeLocalization(SystemLanguage language)
	{
		m_Language = language;
	}
}
