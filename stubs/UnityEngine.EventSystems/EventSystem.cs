// Stand-in for Unity's EventSystem, PointerEventData and RaycastResult: no UI raycasts (there is no layout).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;
		public int pixelDragThreshold = 5;
		public GameObject currentSelectedGameObject { get; internal set; }

		public static EventSystem current
		{
			get
			{
				// Makes an EventSystem if none exists; Unity returns null.
				if (!s_Current) s_Current = FindObjectOfType<EventSystem>();
				if (!s_Current)
				{
					var go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					s_Current = go.AddComponent<EventSystem>();
				}
				return s_Current;
			}
		}

		/// <summary>
		/// Finds nothing; Unity fills this from its raycasters.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
	}

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
