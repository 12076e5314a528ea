/*
 * Records whether the player has died and shows the end screen at that point; the flag is saved,
 * and loading sets the screen's visibility to match it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndGameController : BehaviourSingleton<EndGameController>, SaveLoadHandler
{
	public GameObject m_EndScreen;

	bool m_Dead;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(m_Dead);
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		m_Dead = (bool)data.Dequeue();
		m_EndScreen.SetActive(m_Dead);
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	public void Death()
	{
		m_Dead = true;
		m_EndScreen.SetActive(true);
	}
}
