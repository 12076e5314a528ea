/*
 * Shows one notification at a time from three queues: directives, quests and common messages. A
 * state machine moves each popup through Hidden, Show (slide down), Visible (timed) and Hide (fade
 * out). Each queued event is passed to every PopupView child so that the matching one turns on.
 * New events call Hide so the current popup ends early. Update starts the next popup only when the
 * state is Hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Popup : BehaviourSingleton<Popup>, IPointerDownHandler
{
	public float m_Speed = 0.1f;

	public float m_FadeTime = 0.5f;
	
	public float m_VisibleTime = 15f;

	public Toggle m_Toggle;

	private List<Quest> m_Quests = new List<Quest>();

	private List<Directive> m_Directives = new List<Directive>();

	private List<CommonPopupData> m_Common = new List<CommonPopupData>();

	private enum State
	{
		Hidden,
		Show,
		Visible,
		Hide
	};

	private State m_State = State.Hidden;

	private float m_Timer;

	private Vector3 m_InitalPos;

	/// <summary>
	/// Any press dismisses the popup. Only a left press also triggers the active view's action.
	/// </summary>
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{		
		Hide();
		if (eventData.button == PointerEventData.InputButton.Left)
			GetComponentInChildren<PopupView>().OnMouseDown();
	}

	void Start()
	{
		// Quest changes, inactive directive publications and new mail are queued, and each one
		// asks the current popup to leave.
		BehaviourSingleton<Directives>.instance.DirectivePublishedEvent += AddDirective;
		BehaviourSingleton<MailboxController>.instance.OnNewMail += NewMail;
		BehaviourSingleton<QuestManager>.instance.QuestChangedEvent += q => { m_Quests.Add(q); Hide(); };
		m_InitalPos = transform.localPosition;
		// All views start inactive. The search includes inactive views, so every view is reached.
		foreach (var view in GetComponentsInChildren<PopupView>(true))
			view.gameObject.SetActive(false);
	}

	private void AddDirective(Directive dir)
	{
		// Directives that are already active are not announced.
		if (!dir.active)
		{
			m_Directives.Add(dir);
			Hide();
		}
	}

	private void NewMail()
	{
		AddCommon(LC.T("$5163"), () => { Hide(); });
	}

	private void AddCommon(string text, System.Action clickAction)
	{
		var data = new CommonPopupData
		{
			Text = text,
			ClickAction = clickAction
		};
		m_Common.Add(data);
		Hide();
	}
	/// <summary>
	/// Every view receives the event and turns itself on or off. The first active view then sets
	/// the popup's size and gets OnShown after the slide.
	/// </summary>
	private void Show(object o)
	{
		var views = GetComponentsInChildren<PopupView>(true);
		foreach (var view in views)
			view.OnNewEvent(o);

		var rect = GetComponent<RectTransform>();
		var shownView = GetComponentInChildren<PopupView>();
		rect.sizeDelta = shownView.size;

		// The popup slides down from its current position by its new height. OnShown fires once it
		// reaches Visible.
		var newPos = transform.localPosition;
		newPos.y -= rect.sizeDelta.y;
		m_State = State.Show;
		StartCoroutine(Actions.SmoothDamp(transform, newPos, m_Speed, () =>
		{
			m_State = State.Visible;
			m_Timer = m_VisibleTime;
			shownView.OnShown();
		}));

	}

	public void Hide()
	{
		// Hide only acts on a Visible popup. During the slide-in it does nothing, and the full
		// visible time then runs.
		if (m_State == State.Visible)
		{
			m_State = State.Hide;
			StartCoroutine(Actions.SetAlpha(gameObject, 1f, 0f, m_FadeTime, () =>
			{
					m_State = State.Hidden;
					// Position and alpha are reset so the next Show slides from the starting place
					// at full opacity.
					transform.localPosition = m_InitalPos;
					foreach(var renderer in GetComponentsInChildren<CanvasRenderer>())
						renderer.SetAlpha(1f);
			}));
		}
	}

	void Update()
	{
		if (m_State == State.Visible)
		{
			// The countdown runs only while Visible. With m_VisibleTime 15 the popup fades after
			// about 15 seconds unless dismissed.
			if (m_Timer <= 0f)
			{
				Hide();
			}
			else
				m_Timer -= Time.deltaTime;
		}

		// At most one event is dequeued per hidden frame. Directives come before quests, and
		// quests before common messages.
		if (m_State == State.Hidden)
		{
			if (m_Directives.Count > 0)
			{
				Show(m_Directives[0]);
				m_Directives.RemoveAt(0);
			}
			else if (m_Quests.Count > 0)
			{
				Show(m_Quests[0]);
				m_Quests.RemoveAt(0);
			}
			else if (m_Common.Count > 0)
			{
				Show(m_Common[0]);
				m_Common.RemoveAt(0);
			}
		}
	}
}
