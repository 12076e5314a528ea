// The main_screen scene's HUD and windows (gui/...), their prefabs (prefabs/...), and the scene's persistent button calls.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;
using Yarn.Unity.Example;
using B = Build;
using Object = UnityEngine.Object;

// Unity's persistent listener as a scene stores it: target, method, argument (fixed, or the toggle's value when none).
// A copied prefab keeps it with its target remapped; "enter"/"exit" stand for an EventTrigger's pointer entries.
public class PersistentCall : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Receives the invocation. The method is looked up on this object's runtime type, so a copy
	/// whose target was remapped resolves against its own target.
	/// </summary>
	public Object m_Target;
	/// <summary>
	/// m_Event chooses which source fires this call: "click" (a button click or a toggle change,
	/// the default), "enter" or "exit". m_Argument holds a non-object argument as invariant-culture
	/// text, which is converted back to the parameter's type when the call runs.
	/// </summary>
	public string m_Method, m_Event = "click", m_Argument;
	/// <summary>
	/// When set, this reference wins over m_Argument and over the toggle's value.
	/// </summary>
	public Object m_ObjectArgument;

	/// <summary>
	/// Hooks whichever of Button and Toggle sit on this object. Both report as "click", and the
	/// toggle also hands over its new bool.
	/// </summary>
	void Awake()
	{
		var button = GetComponent<Button>();
		if (button) button.onClick.AddListener(() => Call("click", null));
		var toggle = GetComponent<Toggle>();
		if (toggle) toggle.onValueChanged.AddListener(on => Call("click", on));
	}

	/// <summary>
	/// Pointer events come in through the handler interfaces with no value, so a call bound to
	/// "enter" or "exit" gets no argument unless one is stored.
	/// </summary>
	public void OnPointerEnter(PointerEventData data) { Call("enter", null); }
	public void OnPointerExit(PointerEventData data) { Call("exit", null); }

	/// <summary>
	/// The argument is resolved in this order: object argument, then stored text, then the event's
	/// value. Whether an argument exists picks the overload by parameter count: none means a
	/// zero-parameter method, and any argument means a one-parameter method. Example: a close
	/// button storing "False" for Show finds the one-parameter Show, converts the text to bool
	/// false and calls Show(false).
	/// </summary>
	void Call(string e, object value)
	{
		// Every PersistentCall on an object hears every event from that object. This filter is
		// what lets one row hold separate click, enter and exit calls side by side.
		if (e != m_Event) return;
		object arg = m_ObjectArgument ? m_ObjectArgument : m_Argument ?? value;
		// GetMethods without binding flags lists public methods only. The first one matching both
		// the name and the parameter count is taken.
		var method = Array.Find(m_Target.GetType().GetMethods(), m => m.Name == m_Method && m.GetParameters().Length == (arg == null ? 0 : 1));
		// Conversion uses the invariant culture, the same one MainScreenScene.Call wrote the text
		// with, so numbers and bools round-trip the same way on any machine culture.
		if (arg is string s) arg = Convert.ChangeType(s, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
		// DoNotWrapExceptions lets an exception thrown by the target surface as itself instead of
		// wrapped in a TargetInvocationException.
		method.Invoke(m_Target, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
	}
}

public static partial class MainScreenScene
{
	/// <summary>
	/// Each call adds one more PersistentCall to ui's object, so several calls stack on one object
	/// and each filters by its own event. An argument deriving from UnityEngine.Object is kept as a
	/// reference (an Apartment, an Npc). Anything else is stored as invariant text, for example
	/// false becomes "False".
	/// </summary>
	static void Call(Component ui, Object target, string method, object arg = null, string e = "click")
	{
		var call = ui.gameObject.AddComponent<PersistentCall>();
		call.m_Target = target; call.m_Method = method; call.m_Event = e; call.m_ObjectArgument = arg as Object;
		// A null argument leaves both fields empty. The target method is then looked up with no
		// parameters, unless a toggle supplies its value.
		if (arg != null && !(arg is Object)) call.m_Argument = Convert.ToString(arg, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Like Build.Add, but with a RectTransform sized width by height before T is added. The popup
	/// container is given a height of 0.
	/// </summary>
	static T Rect<T>(string name, Transform parent, float width, float height, bool active = true) where T : Component
	{
		var go = B.Node(name, parent, active);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Gives the toggle a "$"-prefixed label built from its name. When a target is given, each
	/// change calls method with the toggle's new bool, for example pause_toggle calls time.Pause
	/// with the new value.
	/// </summary>
	static Toggle Switch(string name, Transform parent, Object target = null, string method = null)
	{
		var toggle = B.Toggle(name, parent);
		B.Text("label", toggle.transform, "$" + name);
		if (target) Call(toggle, target, method);
		return toggle;
	}

	/// <summary>
	/// The button is always named "close", and that name is how the book's second call on its close
	/// button finds it with Transform.Find.
	/// </summary>
	static void Close(Transform window, Object target, string method, object arg = null)
	{
		Call(B.Button("close", window, null, "$close"), target, method, arg);
	}

	/// <summary>
	/// take adds a "take" button with no call of its own. The inventory window builds rows without
	/// it and the props window with it.
	/// </summary>
	static void ItemRow(GameObject row, bool take)
	{
		var view = row.AddComponent<InventoryItemView>();
		view.m_SelectButton = row.AddComponent<Toggle>(); view.m_Icon = B.Add<Image>("icon", row.transform);
		view.m_NameText = B.Text("name", row.transform); view.m_CountText = B.Text("count", row.transform); view.m_PriceText = B.Text("price", row.transform);
		if (take) B.Button("take", row.transform, null, "$take");
	}

	/// <summary>
	/// Three calls share the row's object and differ only by event. OnSelect fires on toggle
	/// changes and receives the bool; OnPointerEnter and OnPointerExit fire on hover with no
	/// argument.
	/// </summary>
	static void SaleRow(GameObject row)
	{
		var view = row.AddComponent<NpcSaleItemView>();
		view.m_Toggle = row.AddComponent<Toggle>();
		Call(view, view, "OnSelect"); Call(view, view, "OnPointerEnter", null, "enter"); Call(view, view, "OnPointerExit", null, "exit");
		view.m_Icon = B.Add<Image>("icon", row.transform); view.m_ToggleIcon = B.Add<Image>("toggle_icon", row.transform);
		view.m_NameText = B.Text("name", row.transform); view.m_PriceText = B.Text("price", row.transform);
		// The count text sits inside the badge node, and the same assignment stores that node as
		// m_CountImage.
		view.m_CountText = B.Text("count", (view.m_CountImage = B.Node("count_badge", row.transform)).transform);
		Call(B.Button("buy", row.transform, null, "$buy"), view, "OnBuyClick");
	}

	/// <summary>
	/// Shared by the dossier's list and the report prefab's item list.
	/// </summary>
	static void DossierRow(GameObject row)
	{
		var view = row.AddComponent<DossierForbiddenItemView>();
		view.m_Name = B.Text("name", row.transform); view.m_Icon = B.Add<Image>("icon", row.transform);
	}

	/// <summary>
	/// Builds the HUD and every window under one "gui" object and returns its SceneGui with the
	/// windows it needs assigned. It parents the end controller under s_Game, so Build must set
	/// that first. roomers is read from an apartment that Build has already passed to Rent.
	/// </summary>
	static SceneGui Gui(TimeManager time, Transform prefabs, Npc[] roomers, Apartment[] apartments, DossierItem[] evidence)
	{
		var gui = B.Add<SceneGui>("gui");
		gui.gameObject.AddComponent<ToggleGroup>();
		var g = gui.transform;

		// HUD.
		var funds = B.Saved<Funds>(B.Node("funds", g), "funds");
		// The starting balance is 100, saved under the id "funds".
		funds.money = 100; funds.m_MoneyText = B.Text("money", funds.transform);
		var status = B.Text("status", g).gameObject;
		// Build.Saved adds a UniqueId only when none exists yet, so this object's SaveLoadText is
		// saved under "status_text".
		status.AddComponent<LocalizedText>().m_Key = "$status_on_duty"; B.Saved<SaveLoadText>(status, "status_text");
		var inventoryToggle = Switch("inventory_toggle", g);
		Switch("pause_toggle", g, time, "Pause");
		gui.m_AccelerationToggle = Switch("acceleration_toggle", g, time, "SpeedUp");
		B.Button("save_button", g, () => SaveLoadController.instance.Save(), "$save");
		B.Add<IconsLayer>("icons", g);

		// The book and the popup that opens it.
		var book = B.Window<Book>("book", g);
		var bt = book.transform;
		// Each change of the toggle calls book.Show with the bool, so the toggle drives whether
		// the book is shown.
		var bookToggle = Switch("book_toggle", g, book, "Show");
		book.m_DirectivesPage = B.Text("directives", bt); book.m_QuestsPage = B.Text("quests", bt); book.m_ReportResultsPage = B.Text("results", bt);
		Call(B.Button("directives_tab", bt, null, "$directives"), book, "OpenDirectivesPage");
		Call(B.Button("quests_tab", bt, null, "$quests"), book, "OpenQuestsPage");
		Call(B.Button("results_tab", bt, null, "$results"), book, "OpenReportResultsPage");
		// The close button carries two calls: this one passes false to Show, and the next one
		// passes false to the toggle's isOn setter, so the toggle does not stay on after the book
		// closes.
		Close(bt, book, "Show", false);
		// set_isOn is the compiled name of the isOn property's setter, which GetMethods lists as
		// an ordinary public method taking a bool.
		Call(bt.Find("close").GetComponent<Button>(), bookToggle, "set_isOn", false);
		// The popup container is 300 wide with zero height. It and the quest popup both take
		// bookToggle as m_Toggle.
		var popup = Rect<Popup>("popup", g, 300, 0);
		var pt = popup.transform;
		popup.gameObject.AddComponent<CanvasRenderer>(); popup.m_Toggle = bookToggle;
		B.Text("title", Rect<DirectivePopup>("directive", pt, 300, 80).transform, "$popup_new_directive");
		var quest = Rect<QuestPopup>("quest", pt, 300, 120);
		quest.m_NewQuestTitle = B.Text("new_title", quest.transform, "$popup_new_quest");
		quest.m_CompleteQuestTitle = B.Text("complete_title", quest.transform, "$popup_quest_complete");
		quest.m_ExpiredQuestTitle = B.Text("expired_title", quest.transform, "$popup_quest_expired");
		// Of the three quest titles, only the expired one starts hidden.
		quest.m_ExpiredQuestTitle.gameObject.SetActive(false);
		quest.m_QuestText = B.Text("text", quest.transform); quest.m_GiverImage = B.Add<Image>("giver", quest.transform); quest.m_Toggle = bookToggle;
		var common = Rect<CommonPopup>("common", pt, 300, 60); common.m_Text = B.Text("text", common.transform);

		// The action menu and the dialogue.
		var actions = B.Add<PlayerActionsUI>("actions", g, false);
		actions.m_Actions = B.List("list", actions.transform, row => { row.AddComponent<Button>(); B.Text("label", row.transform); });
		var dialogue = B.Node("dialogue", g);
		var runner = dialogue.AddComponent<DialogueRunner>();
		var lines = dialogue.AddComponent<ExampleDialogueUI>();
		// The runner takes its Yarn source from Dialogues. Lines go to a panel that starts
		// inactive, with the avatar and the continue button inside it.
		runner.dialogueUI = lines; runner.sourceText = Dialogues;
		lines.dialogueContainer = B.Node("panel", dialogue.transform, false);
		lines.lineText = B.Text("line", lines.dialogueContainer.transform);
		lines.avatar = B.Add<Image>("avatar", lines.dialogueContainer.transform);
		lines.continueButton = B.Button("continue", lines.dialogueContainer.transform, null, "$continue");

		// The inventory, the searched prop's items, the shop.
		var inventory = B.Add<InventoryWindow>("inventory", g);
		inventory.InventoryToggle = inventoryToggle;
		// The panel starts inactive and the item list lives inside it. A RectTransform is added to
		// the list's object so the scroll rect has content to move.
		inventory.m_Panel = B.Node("panel", inventory.transform, false);
		inventory.m_Items = B.List("list", inventory.m_Panel.transform, row => ItemRow(row, false));
		inventory.gameObject.AddComponent<MoveableScrollRect>().content = inventory.m_Items.gameObject.AddComponent<RectTransform>();
		var props = gui.m_PropsWindow = B.Window<PropsInventoryWindow>("props", g);
		props.m_Items = B.List("list", props.transform, row => ItemRow(row, true)); Close(props.transform, props, "Close");
		var shop = gui.m_ShopWindow = B.Window<NpcShopWindow>("shop", g);
		shop.m_Title = B.Text("title", shop.transform); shop.m_NameText = B.Text("name", shop.transform); shop.m_Descr = B.Text("description", shop.transform);
		// Shop rows come from SaleRow, so each row buys through its own view's OnBuyClick.
		shop.m_Items = B.List("list", shop.transform, SaleRow); Close(shop.transform, shop, "Close");

		// The rent window: one ad at a time, a view per NPC of the ad.
		var rent = gui.m_RentWindow = B.Window<RentWindow>("rent", g);
		var rt = rent.transform;
		rent.Ads = B.Add<ValuesList>("ads", rt);
		// The ad prefab and its NPC view both start inactive. RentWindowItem's NpcAd field is
		// written through Set, whatever its access.
		rent.Ads.m_Prefab = B.Node("ad", rent.Ads.transform, false);
		var info = B.Add<NpcRentInfoView>("npc", rent.Ads.m_Prefab.transform, false);
		info.Name = B.Text("name", info.transform); info.Job = B.Text("job", info.transform);
		info.About = B.Text("about", info.transform); info.Photo = B.Add<Image>("photo", info.transform);
		Set(rent.Ads.m_Prefab.AddComponent<RentWindowItem>(), "NpcAd", info.gameObject);
		// Paging calls go to the ValuesList holding the ads, not to the rent window.
		Call(B.Button("prev", rt, null, "<"), rent.Ads, "Prev");
		Call(B.Button("next", rt, null, ">"), rent.Ads, "Next");
		Call(rent.RentButton = B.Button("rent_button", rt, null, "$rent"), rent, "OnRentButtonPressed");
		rent.NormalTextColor = Color.white; rent.DisabledTextColor = new Color(0.5f, 0.5f, 0.5f);
		rent.EmptyMessage = B.Text("empty_message", rt, "$rent_no_ads").gameObject;
		Close(rt, rent, "Close");

		// The worktable: dossiers by NPC, the tutorial, new reports from the report prefab.
		var worktable = gui.m_Worktable = B.Node("worktable", g, false);
		var wt = worktable.transform;
		var dossier = B.Add<Dossier>("dossier", wt);
		dossier.m_Evidence.AddRange(evidence); dossier.m_Items = B.List("list", dossier.transform, DossierRow);
		// One button per roomer, named after its object and labelled with its data's Name. A click
		// passes the Npc itself to dossier.Show as an object argument.
		foreach (var npc in roomers) Call(B.Button(npc.name, dossier.transform, null, npc.Data.Name), dossier, "Show", npc);
		gui.m_NewReportButton = B.Button("new_report", wt, null, "$new_report");
		var tutorial = B.Add<WorktableTutorial>("tutorial", wt);
		tutorial.m_Steps = Array.ConvertAll(new[] { "report_info", "move_evidence", "send", "result" }, s => B.Text(s, tutorial.transform, "$tutorial_" + s).gameObject);
		// Of the four steps, "send" and "result" start hidden; "report_info" and "move_evidence"
		// stay visible.
		tutorial.m_Steps[2].SetActive(false); tutorial.m_Steps[3].SetActive(false);
		Close(wt, worktable, "SetActive", false);
		gui.m_RaportPrefab = Raport(prefabs, apartments);

		// Messages and the end screen.
		var box = B.Window<MessageBox>("message_box", g);
		box.m_Text = B.Text("text", box.transform); Call(B.Button("ok", box.transform, null, "$ok"), box, "OnOk");
		var end = B.Node("end_screen", g, false); B.Text("text", end.transform, "$game_over");
		// The end controller goes under the game node, not the gui, which is why s_Game must
		// already be set. The end screen it gets starts inactive.
		B.Saved<EndGameController>(B.Node("end", s_Game), "end_game").m_EndScreen = end;
		return gui;
	}

	// The report window's prefab: an inactive object that RaportWindow.Show copies.
	static GameObject Raport(Transform prefabs, Apartment[] apartments)
	{
		// Window leaves the prefab inactive and parented under the prefabs node, so nothing shows
		// until a copy is made.
		var window = B.Window<RaportWindow>("raport", prefabs);
		var go = window.gameObject;
		var t = go.transform;
		(window.m_SelectEffect = go.AddComponent<Outline>()).enabled = false;
		window.m_Title = B.Text("title", t); window.m_Department = B.Text("department", t, "$department");
		window.m_NpcList = B.Dropdown<DropdownEx>("npc", t, "-");
		window.m_ApartmentsList = B.Dropdown<DropdownEx>("apartment", t, Array.ConvertAll(apartments, a => a.name));
		// The "-" is inserted after creation, so a second RefreshShownValue is needed. With
		// apartment_1 and apartment_2 the options become "-", "apartment_1", "apartment_2", and
		// value 0 shows "-".
		window.m_ApartmentsList.options.Insert(0, new Dropdown.OptionData("-")); window.m_ApartmentsList.RefreshShownValue();
		window.m_DirectivesList = B.Dropdown<DropdownEx>("directive", t, "-"); window.m_DatesList = B.Dropdown<DropdownEx>("date", t, "-");
		window.m_ItemsList = B.List("items", t, DossierRow);
		window.m_DropText = B.Text("drop_text", t, "$drop_evidence_here").gameObject;
		Call(window.m_SendButton = B.Button("send", t, null, "$send"), window, "Send");
		// Send starts non-interactable.
		window.m_SendButton.interactable = false;
		// The close button stores false as text, which is converted to bool when Close is called.
		Close(t, window, "Close", false);
		return go;
	}
}
