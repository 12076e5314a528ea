/*
 * Report form that sends a Raport on an NPC. The player drops dossier items into a list and picks
 * an NPC, apartment, directive and date from dropdowns. Send is enabled only when all four are
 * chosen and at least one item is present. Closing hands the dropped items back to their NPCs'
 * dossiers and destroys this instance.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class RaportWindow : DropHandler<DossierItem>
{
	public Text m_Title;
	public Text m_Department;
	public DropdownEx m_NpcList;
	public DropdownEx m_ApartmentsList;
	public DropdownEx m_DirectivesList;
	public DropdownEx m_DatesList;
	public ListView m_ItemsList;
	public Button m_SendButton;
	public Outline m_SelectEffect;
	public GameObject m_DropText;

	private ObservableList<DossierItem> m_Items = new ObservableList<DossierItem>();

	public static GameObject Show(Transform parent, GameObject prefab)
	{
		// A fresh copy of the prefab is made each time. It takes the prefab's position and sibling
		// index so it appears where the prefab sits.
		var raport = Instantiate(prefab);
		raport.transform.SetParent(parent, false);
		raport.transform.position = prefab.transform.position;
		raport.transform.localScale = Vector3.one;
		raport.SetActive(true);
		raport.GetComponent<RaportWindow>().Init();
		raport.transform.SetSiblingIndex(prefab.transform.GetSiblingIndex());
		raport.GetComponent<CloseableWindow>().AddToStack();
		return raport;
	}

	private void Init()
	{	
		// The title shows the next report number, which is reportNumber plus 1.
		m_Title.text = String.Format(LC.T(589), BehaviourSingleton<ReportChecker>.instance.reportNumber + 1);
		foreach (var dir in BehaviourSingleton<Directives>.instance.publishedDirectives)
		{
			// Directive options use the directive number as text, which Send later parses back.
			// Date options skip texts that are already listed.
			m_DirectivesList.options.Add(new DropdownEx.OptionData(dir.number.ToString()));
			var val =new DropdownEx.OptionData(Misc.ToString(dir.Date));
			if (!m_DatesList.options.Exists(o => o.text == val.text))
				m_DatesList.options.Add(val);
		}
		m_ItemsList.SetDataSource<DossierForbiddenItemView, DossierItem>(m_Items, (view, item) => {
			view.Init(item);
		});
		// The Send button starts disabled, because dropdown values begin at their defaults and the
		// item list is empty.
		UpdateState(0);
		// Only roomers that ReportChecker allows are offered. They are added after any options the
		// prefab already holds.
		m_NpcList.options.AddRange(Apartment.GetAllRoomers().Where(n => BehaviourSingleton<ReportChecker>.instance.AvailableForRaport(n)).Select(npc => new DropdownEx.OptionData(npc.GetName())));			
		m_NpcList.onValueChanged.AddListener(UpdateState);
		m_ApartmentsList.onValueChanged.AddListener(UpdateState);
		m_DirectivesList.onValueChanged.AddListener(UpdateState);
		m_DatesList.onValueChanged.AddListener(UpdateState);	
		m_Items.ChangedEventT += (ObservableCollectionEvent _e, DossierItem[] _items) => {
			 UpdateState(0);
		};
	}

	public void UpdateState(int val) {


		// A dropdown value of 0 counts as nothing chosen, so each list's first option acts as a
		// placeholder.
		bool enabled = m_NpcList.value > 0 && m_ApartmentsList.value > 0 && m_DirectivesList.value > 0 && m_DatesList.value > 0 && m_Items.Count > 0;
		m_SendButton.interactable = enabled;
		if (enabled)
			WorktableTutorial.instance.EnableStep(WorktableTutorial.Steps.ReportSend);
	}

	public void Close(bool ok)
	{
		// Every listed item goes back to its NPC's dossier on every close. The ok flag is not
		// read.
		Misc.Modify<DossierItem>(m_Items, it => {
			BehaviourSingleton<Dossier>.instance.GetDossier(it.Npc).Add(it);
		});
		GetComponent<CloseableWindow>().RemoveFromStack();
		Destroy(gameObject);
	}

	public void Send()
	{
		// Send closes first and reads the form afterwards. Unity delays Destroy until the end of
		// the frame, so the fields are still usable here.
		Close(true);

		// The NPC is matched by name to the chosen option. With duplicate names the first match
		// wins, and with no match First throws.
		var npc = Apartment.GetAllRoomers().First(n => n.GetName() == m_NpcList.options[m_NpcList.value].text);
		var rep = new Raport(
			npc,
			m_Department.text,
			m_ApartmentsList.value - 1,
			int.Parse(m_DirectivesList.captionText.text),
			m_DatesList.captionText.text,
			m_Items.ToArray());
		BehaviourSingleton<ReportChecker>.instance.AddRaport(rep);

		WorktableTutorial.instance.EnableStep(WorktableTutorial.Steps.WorktableResult);
		WorktableTutorial.instance.DisableStep(WorktableTutorial.Steps.ReportInfo);
		WorktableTutorial.instance.DisableStep(WorktableTutorial.Steps.ReportSend);
		BehaviourSingleton<Book>.instance.OpenReportResultsPage();
		BehaviourSingleton<Book>.instance.Show(true);
	}
	protected override void OnDrop(DossierItem item)
	{
		// New items go to the front of the list. The change event then re-evaluates the Send
		// button.
		m_Items.Insert(0, item);
		WorktableTutorial.instance.DisableStep(WorktableTutorial.Steps.ReportMoveEvidence);
	}

	protected override bool CanDrop(DossierItem item)
	{
		// Each dossier item can be in the report only once.
		return m_Items.IndexOf(item) == -1;
	}

	protected override void OnDragEnter()
	{
		if (CanDrop(draggingItem))
			m_SelectEffect.enabled = true;
	}

	protected override void OnDragExit()
	{
		m_SelectEffect.enabled = false;
	}

	void Update()
	{
		// The drop hint is visible only while no items are listed.
		m_DropText.SetActive(m_Items.Count == 0);
	}
}
