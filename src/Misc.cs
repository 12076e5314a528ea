/*
 * Static helpers for running an action over a copied list, running an action after a delay on a
 * behaviour's coroutine, picking the component nearest a position (optionally only those on the
 * NavMesh), and formatting dates as day.month.year.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Misc
{
	// Runs over a snapshot, so the action may change the collection.
	public static void Modify<T>(IEnumerable<T> items, Action<T> action)
	{
		foreach (T item in new List<T>(items))
			action(item);
	}

	public static void DelayedAction(MonoBehaviour owner, float delay, Action action)
	{
		// The coroutine belongs to owner, so Unity stops it, and the action never runs, if owner's
		// object is deactivated or destroyed first.
		owner.StartCoroutine(Delayed(delay, action));
	}

	static IEnumerator Delayed(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public static T GetNearest<T>(T[] items, Vector3 position) where T : Component
	{
		T nearest = null;
		float nearestDistance = Mathf.Infinity;

		foreach (T item in items)
		{
			float distance = Vector3.Distance(item.transform.position, position);
			// The strict comparison keeps the first of equally near items; an empty array leaves
			// nearest null.
			if (distance < nearestDistance)
			{
				nearest = item;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	// Only points on the NavMesh count, as in Player.NearestWaypoint; null when there is none.
	public static T GetNearestValid<T>(T[] items, Vector3 position, Npc npc) where T : Component
	{
		List<T> valid = new List<T>();
		NavMeshHit hit;

		foreach (T item in items)
		{
			if (NavMesh.SamplePosition(item.transform.position, out hit, 0.1f, NavMesh.AllAreas))
				valid.Add(item);
		}
		return GetNearest(valid.ToArray(), position);
	}

	public static string ToString(DateTime date)
	{
		return date.ToString("dd.MM.yyyy");
	}
}
