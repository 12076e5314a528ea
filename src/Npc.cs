using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Npc : MonoBehaviour, SaveLoadHandler
{
	public NpcData Data;
	public NpcJob Job;
	public string DialogId = string.Empty;
	public Inventory<InventoryItemBase> SaleItems = new Inventory<InventoryItemBase>();
	public Apartment apartment;
	public Object CurrentAction;
	public Image m_Thought;

	private bool m_Paused;
	private Transform m_Target;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		SaleItems.OnSave(data);
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		SaleItems.OnLoad(data);
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	// The scene's NPC whose UniqueId is uid: saved data names NPCs so.
	public static Npc FindByUID(string uid)
	{
		foreach (Npc npc in FindObjectsOfType<Npc>())
		{
			if (npc.gameObject.GetUID() == uid)
				return npc;
		}
		return null;
	}

	public string GetName()
	{
		return LC.T(Data.Name);
	}

	public void Pause()
	{
		m_Paused = true;
		Walk();
	}

	public void Resume()
	{
		m_Paused = false;
		Walk();
	}

	public bool IsPaused()
	{
		return m_Paused;
	}

	// A paused NPC is busy: talking, selling, or held while the player comes over.
	public bool IsAvailable()
	{
		return enabled && !m_Paused;
	}

	public void ThoughtAbout(Sprite sprite, bool show)
	{
		m_Thought.sprite = sprite;
		m_Thought.gameObject.SetActive(show);
	}

	// A positive x scale faces right.
	public void LookAtTarget(Transform target)
	{
		var scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * Mathf.Sign(target.position.x - transform.position.x);
		transform.localScale = scale;
	}

	public void OnDialogCommand(string command, string[] args)
	{
		if (command == "shop")
			SceneGui.instance.m_ShopWindow.Show(this);
	}

	public void OnSaleItem(InventoryItemBase item)
	{
		// Nothing to do: the shop's row takes the unit off SaleItems itself.
	}

	public void ApplyAction(NPCAction action, Transform target)
	{
		CurrentAction = action;
		m_Target = target;
		Walk();
	}

	private void Walk()
	{
		var agent = GetComponent<NavMeshAgent>();
		if (agent == null)
			return;
		if (m_Paused || m_Target == null)
			agent.ResetPath();
		else
			agent.SetDestination(m_Target.position);
	}
}
