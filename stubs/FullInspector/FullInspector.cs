// Stand-in for FullInspector: its behaviour base class and the inspector label attribute (no inspector here).
using System;
using UnityEngine;

namespace FullInspector
{
	public class BaseBehavior : MonoBehaviour { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class InspectorNameAttribute : Attribute
	{
		public InspectorNameAttribute(string displayName) { }
	}
}
