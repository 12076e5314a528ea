/*
 * A coroutine on this object waits delay seconds, turns the zone object on, and then calls
 * onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

public class DarkZoneGameplay : MonoBehaviour
{
	public GameObject m_Zone;

	public void DelayedShow(float delay, Action onComplete)
	{
		StartCoroutine(Show(delay, onComplete));
	}

	IEnumerator Show(float delay, Action onComplete)
	{
		yield return new WaitForSeconds(delay);
		m_Zone.SetActive(true);
		onComplete();
	}
}
