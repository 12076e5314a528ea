// Stand-in for Unity UI's Selectable, Button, Toggle, ToggleGroup, InputField, Dropdown and ScrollRect.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public virtual void Select() => EventSystem.current.currentSelectedGameObject = gameObject;
		protected bool Clickable => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => m_OnClick;
		/// <summary>
		/// Ignores which pointer button was used, whereas Unity's Button responds only to the left
		/// button.
		/// </summary>
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { if (Clickable) m_OnClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[SerializeField] bool m_IsOn;
		public ToggleGroup group;
		readonly UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();
		public UnityEvent<bool> onValueChanged => m_OnValueChanged;

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && group) group.TurnOthersOff(this);
				m_OnValueChanged.Invoke(value);
			}
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!Clickable) return;
			if (m_IsOn && group && !group.allowSwitchOff) m_OnValueChanged.Invoke(true); else isOn = !m_IsOn;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;
		public void SetAllTogglesOff() => TurnOthersOff(null);
		internal void TurnOthersOff(Toggle on)
		{
			foreach (var t in Resources.FindObjectsOfTypeAll<Toggle>())
				if (t.group == this && t != on) t.isOn = false;
		}
	}

	public class InputField : Selectable
	{
		public Text textComponent;
		[SerializeField] string m_Text = "";
		/// <summary>
		/// Nothing here ever invokes onEndEdit, which Unity raises when editing of the field ends.
		/// </summary>
		readonly UnityEvent<string> m_OnValueChanged = new UnityEvent<string>(), m_OnEndEdit = new UnityEvent<string>();
		public UnityEvent<string> onValueChanged => m_OnValueChanged;
		public UnityEvent<string> onEndEdit => m_OnEndEdit;

		public string text
		{
			get => m_Text;
			set
			{
				if (m_Text == (value ?? "")) return;
				m_Text = value ?? "";
				if (textComponent) textComponent.text = m_Text;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		/// <summary>
		/// Only selects the field, whereas Unity's also starts editing it, with a caret and
		/// on-screen keyboard.
		/// </summary>
		public void ActivateInputField() => Select();
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		public Text captionText;
		public List<OptionData> options = new List<OptionData>();
		[SerializeField] int m_Value;
		readonly UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();
		public UnityEvent<int> onValueChanged => m_OnValueChanged;

		public int value
		{
			get => m_Value;
			set
			{
				if (value == m_Value || options.Count == 0) return;
				m_Value = System.Math.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}
}
