using System.Collections.Generic;
using UnityEngine;

public class CloseableWindow : MonoBehaviour
{
	// The open windows, the last opened at the end.
	public static List<CloseableWindow> stack = new List<CloseableWindow>();

	public void AddToStack()
	{
		stack.Remove(this);
		stack.Add(this);
	}

	public void RemoveFromStack()
	{
		stack.Remove(this);
	}

	void OnDisable()
	{
		RemoveFromStack();
	}
}
