/*
 * Coroutines that change a value a little each frame and then call a completion callback.
 * SmoothDamp moves a transform's local position, SetAlpha fades the CanvasRenderers found under an
 * object when it starts, and Lerp passes interpolated values to a step callback. Each one ends by
 * setting the exact final value, so callers see the target even if the last frame stopped short of
 * it.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Actions
{
	// Moves the local position to target.
	public static IEnumerator SmoothDamp(Transform transform, Vector3 target, float smoothTime, Action onComplete)
	{
		Vector3 velocity = Vector3.zero;

		// The loop stops within 0.01 units of target, and the position is then snapped to target.
		while (Vector3.Distance(transform.localPosition, target) > 0.01f)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, target, ref velocity, smoothTime);
			yield return null;
		}
		transform.localPosition = target;
		onComplete();
	}

	public static IEnumerator SetAlpha(GameObject target, float from, float to, float time, Action onComplete)
	{
		CanvasRenderer[] renderers = target.GetComponentsInChildren<CanvasRenderer>();

		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetAlpha(renderers, Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		SetAlpha(renderers, to);
		onComplete();
	}

	static void SetAlpha(CanvasRenderer[] renderers, float alpha)
	{
		foreach (CanvasRenderer r in renderers)
			r.SetAlpha(alpha);
	}

	// Unscaled, so it also runs while the game time is paused.
	public static IEnumerator Lerp(float from, float to, float time, Action<float, bool> step)
	{
		// With a time of zero or less the loop is skipped and only the final step(to, true) runs.
		for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
		{
			step(Mathf.Lerp(from, to, t / time), false);
			yield return null;
		}
		step(to, true);
	}
}
