/*
 * Singleton that plays the alarm sound from its assigned AudioSource.
 */
using UnityEngine;

public class MusicPlayer : BehaviourSingleton<MusicPlayer>
{
	public AudioSource m_Alarm;

	public void PlayAlarm()
	{
		m_Alarm.Play();
	}
}
