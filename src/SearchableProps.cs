/*
 * Makes a scene prop that the player can hover over, search and mark as broken. Hovering outlines
 * it and shows a magnifier cursor. Searching checks the parent apartment, reports quest conditions
 * and opens the prop's inventory window. The broken flag is mirrored by an icon created in Start,
 * and save and load carry that flag with the active state, collider state and inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SearchableProps : BaseBehaviour, IPointerEnterHandler, IPointerExitHandler, SaveLoadHandler
{
	public PropsSettings m_Settings;
	[HideInInspector] public bool Broke;
	private Inventory<InventoryItemBase> m_Inventory = new Inventory<InventoryItemBase>();
    private GameObject m_BrokeIcon;

    void IPointerEnterHandler.OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
		OutlineSpriteRenderer.Select(gameObject);
		GameCursors.instance.SetCursor(GameCursors.Types.Magnifier);
	}

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        OutlineSpriteRenderer.Unselect(gameObject);
        GameCursors.instance.SetCursor(GameCursors.Types.Default);
    }

    void SaveLoadHandler.OnSave(Queue<object> data)
    {
		// OnLoad dequeues in this exact order: active, Broke, collider, then inventory.
		data.Enqueue(gameObject.activeSelf);
		data.Enqueue(Broke);
		data.Enqueue(GetComponent<Collider>().enabled);
		Inventory.OnSave(data);
	}

    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
		gameObject.SetActive((bool)data.Dequeue());
		Broke = (bool)data.Dequeue();
        // Load may run before Start creates the icon, so it can still be null here; Start then
        // creates it shown when Broke is set.
        if (m_BrokeIcon != null) m_BrokeIcon.SetActive(Broke);
		GetComponent<Collider>().enabled = (bool)data.Dequeue();
		Inventory.OnLoad(data);
	}

    string SaveLoadHandler.HandlerID()
    {
		return SaveLoadManager.GetUID(gameObject);
	}

    public Inventory<InventoryItemBase> Inventory
	{
		get { return m_Inventory; }
	}

    void Awake()
    {
        // Registers in Awake so the save system knows about the prop before Start runs.
        SaveLoadManager.Handle(this);
    }

    void Start()
    {
        if (m_BrokeIcon == null)
        {
            // The icon follows a child named gui_point when one exists, or else the prop's own
            // transform.
            var t = transform.FindChild("gui_point");
            m_BrokeIcon = Instantiate(BalanceSingleton<GameSettings>.instance.m_BrokeIcon).gameObject;
            IconsLayer.instance.AddIcon(m_BrokeIcon.transform as RectTransform, t == null ? transform : t);
            m_BrokeIcon.SetActive(Broke);
        }
    }

	void OnDestroy()
	{
        if (IconsLayer.instance && m_BrokeIcon)
        {
            IconsLayer.instance.RemoveIcon(m_BrokeIcon.transform as RectTransform);
        }
	}

    void OnDisable()
    {
        // Disabling the prop clears the broken state and reports a repair.
        Repair();
    }

	public string GetName()
	{
		return m_Settings.m_ShopItem.m_Name;
	}

    public Apartment Apartment
    {
        // Searched again on every access, so this returns null when the prop has no Apartment
        // ancestor.
        get { return GetComponentInParent<Apartment>(); }
    }

	public void Search()
	{
	    if (Apartment != null)
	    {
            // An apartment that is not always open and has bound NPCs revokes its FullAccess and
            // ends the search before the inventory is shown.
            if (!Apartment.AlwaysOpen && Apartment.GetBoundedNpcs().Count > 0)
            {
                Apartment.FullAccess = false;
                return;
            }

            QuestManager.instance.InvokeCondition<SearchApartmentCondition>(Apartment, this);
        }

	    // Each item raises FindObjectCondition, but only when the prop belongs to an apartment.
	    foreach (InventoryItemBase item in Inventory)
	    {
	        if (Apartment != null)
	        {
	            QuestManager.instance.InvokeCondition<FindObjectCondition>(Apartment, this, item);
	        }
	    }

	    // A prop outside any apartment skips the quest checks and still shows its inventory.
	    SceneGui.instance.ShowPropsInventoty(this);
	}

    /// <summary>
    /// Marks the prop broken only in an apartment with roomers, and needs Start to have created the
    /// icon.
    /// </summary>
    public void DoBroke()
    {		
        if (Apartment != null && Apartment.roomers.Length > 0)
        {
		    Broke = true;
            m_BrokeIcon.SetActive(true);
	    }
	}

	public bool TryToBroke()
	{
		// Returns true when the prop was already broken or breaks now, and false when there is no
		// apartment or no roomers.
		if (Broke) return true;

		if (Apartment == null || Apartment.roomers.Length == 0) return false;
        m_BrokeIcon.SetActive(true);

        Broke = true;
		return Broke;
	}

    public void Repair()
    {
        // Does nothing unless broken, so repeated calls report the repair only once.
        if (Broke)
        {
            Broke = false;
            if (m_BrokeIcon != null) m_BrokeIcon.SetActive(false);
            if (QuestManager.instance != null) QuestManager.instance.InvokeCondition<RepairPropsCondition>(Apartment, this, -1);
        }
    }
}
