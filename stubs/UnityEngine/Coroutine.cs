// Stand-in for Unity's coroutines and yield instructions; the host's frame loop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0f;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_Until;
		int m_Frame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner };
			// Unity refuses with this same error but returns null, where this returns a Coroutine
			// already marked done.
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.m_Done = true;
				return c;
			}
			c.m_Stack.Push(routine);
			s_All.Add(c);
			c.Step();
			return c;
		}

		// Waits end after the frame they were set in; WaitForEndOfFrame ones are resumed by their own pass.
		internal bool Ready(bool endOfFrame)
		{
			if (m_Done || m_Wait is WaitForEndOfFrame != endOfFrame || !endOfFrame && m_Frame == Time.frameCount) return false;
			switch (m_Wait)
			{
				case WaitForSeconds _: return Time.time >= m_Until;
				case AsyncOperation op: return op.isDone;
				case Coroutine co: return co.m_Done;
				default: return true;
			}
		}

		internal void Step()
		{
			m_Frame = Time.frameCount;
			m_Wait = null;
			try
			{
				while (!m_Done && m_Stack.Count > 0)
				{
					var top = m_Stack.Peek();
					if (!top.MoveNext()) { m_Stack.Pop(); continue; }
					if (top.Current is IEnumerator e) { m_Stack.Push(e); continue; }
					if (top.Current is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
					m_Wait = top.Current;
					return;
				}
			}
			catch (Exception e) { Debug.LogException(e); }
			m_Done = true;
		}
	}
}
