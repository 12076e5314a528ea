/*
 * Tests the save/load controller both through the UI and through direct calls. Save clicks the
 * save button, then polls until OnNewSave fires, because a thread writes the file in real time.
 * Read turns a .data file into a map from handler id to the queue of values that handler wrote.
 * Files and Data list the current profile's save files, and Set writes private fields or
 * properties by reflection. The tests cover the loading screen and mixer muting, the file pair
 * each save writes, continuing a game, restoring every handler's values, duplicate ids, and which
 * saves GetSaves lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FullSerializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SaveLoadTests : Harness
{
	static SaveLoadController Slc => SaveLoadController.instance;
	/// <summary>
	/// Follows the current profile, so it points elsewhere once another profile is created.
	/// </summary>
	static string Dir => SaveLoadManager.GetProfileManager().GetCurrentProfile().folderName;
	/// <summary>
	/// Sorted by path, so a save's .bin comes right before its .data, which shares the same name.
	/// </summary>
	static string[] Files() => Directory.GetFiles(Dir).Where(f => f.EndsWith(".bin") || f.EndsWith(".data")).OrderBy(f => f).ToArray();
	/// <summary>
	/// Single fails unless exactly one .data file exists, so callers rely on repeated saves
	/// overwriting the same pair.
	/// </summary>
	static string Data() => Directory.GetFiles(Dir, "*.data").Single();

	/// <summary>
	/// Creates a profile through the new-profile window before starting, because the profile
	/// decides the save folder.
	/// </summary>
	static void NewGame() => Run("type menu/NewProfileWindow/ProfileNameField Alice", "click menu/NewProfileWindow/OK", "click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1");

	// Saves by the button, then waits (SaveThread writes in real time) until OnNewSave fired; returns how often it fired.
	static int Save()
	{
		int done = 0;
		// Each call subscribes a new counter for its own local; the subscription is never removed.
		Slc.OnNewSave += () => done++;
		Run("click gui/save_button");
		// Polls at most 1000 times, each time sleeping 10 ms of real time and then running 0.1 s
		// of game time, and stops once the event has fired.
		for (int i = 0; i < 1000 && done == 0; i++) { Thread.Sleep(10); Run("wait 0.1"); }
		Run("wait 1");
		return done;
	}

	static Dictionary<string, Queue<object>> Read(string file)
	{
		var values = new Dictionary<string, Queue<object>>();
		// Parses the JSON and deserializes it into the dictionary, keeping each queue in the order
		// it was written.
		new fsSerializer().TryDeserialize(fsJsonParser.Parse(File.ReadAllText(file)), ref values);
		return values;
	}

	/// <summary>
	/// Reads "Volume" from the music, sound and environment mixers, in that order; -80 marks muting
	/// during loading.
	/// </summary>
	static float[] Volumes() => new[] { Slc.MusicMixer, Slc.SoundMixer, Slc.EnvironmentMixer }.Select(m => { m.GetFloat("Volume", out float v); return v; }).ToArray();

	static void Set(object o, string name, object value)
	{
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		var f = o.GetType().GetField(name, all);
		// Tries a field first, then a property of the same name, public or not; if neither exists,
		// GetProperty gives null and SetValue throws.
		if (f != null) f.SetValue(o, value); else o.GetType().GetProperty(name, all).SetValue(o, value);
	}

	// New game resets VERSION and loads the cutscene behind the loading screen (progress, mixers at -80, then back); skip loads main_screen the same way.
	[Fact]
	public void NewGameLoadsBehindTheLoadingScreen()
	{
		Run("type menu/NewProfileWindow/ProfileNameField Alice", "click menu/NewProfileWindow/OK");
		Assert.False(Find("menu/continue").activeSelf);
		// Music at -10 shows that loading restores the previous volume instead of 0. A different
		// VERSION shows that a new game resets it.
		Slc.MusicMixer.SetFloat("Volume", -10);
		SaveLoadData.VERSION = "2.0";
		foreach (var click in new[] { "menu/new_game", "cutscene/skip" })
		{
			// Right after each click the loading screen shows 0% with all mixers at -80. After 0.1
			// s it is hidden and the volumes read -10, 0, 0.
			Run("click " + click);
			Assert.True(Find("SaveLoadController/LoadScreen").activeSelf);
			Assert.Equal("0%", Get<Text>("SaveLoadController/LoadScreen/progress").text);
			Assert.Equal(new[] { -80f, -80f, -80f }, Volumes());
			Run("wait 0.1");
			Assert.False(Find("SaveLoadController/LoadScreen").activeSelf);
			Assert.Equal(new[] { -10f, 0, 0 }, Volumes());
		}
		Assert.Equal(SaveLoadData.LAST_VERSION, SaveLoadData.VERSION);
		// The box exists and the cutscene is gone, so main_screen is loaded.
		Assert.True(Find("world/box") && !Host.Find("cutscene"));
	}

	// The save button writes <guid>.bin (meta) and <guid>.data (every handler's queue) in the profile's folder; OnNewSave fires once; a second save writes over them.
	[Fact]
	public void SaveWritesMetaAndData()
	{
		NewGame();
		Assert.Equal(1, Save());
		string[] files = Files();
		Assert.Equal(Path.ChangeExtension(files[0], ".data"), files[1]);
		var meta = new SaveLoadData(files[0]);
		// The meta read from the .bin records version, name key, data file path and mode.
		Assert.Equal(("2.1", "$quest_neighbours", files[1], 0), (meta.version, meta.name, meta.file, meta.mode));
		Assert.NotEmpty(meta.preview);
		// Keys are sorted by ordinal comparison, which puts the capitalised id first.
		Assert.Equal(new[] { "Componentsmailbox", "agit_machine", "apartment_1", "apartment_1_shade", "apartment_2", "apartment_2_shade", "box", "cabinet", "camera_spot", "directives",
			"end_game", "funds", "ivan", "mail", "mailbox", "olga", "petr", "phone", "player", "poster_spot", "quests", "reports", "respawn", "status_text", "table", "time", "wardrobe" },
			Read(files[1]).Keys.OrderBy(k => k, StringComparer.Ordinal));
		Assert.All(Find("SaveLoadController/AutoSave").GetComponentsInChildren<Animator>(), a => Assert.Contains("play", a.triggers));
		Save();
		// The same two file names after the second save mean it overwrote the pair.
		Assert.Equal(files, Files());
	}

	// New game → remove the box → save → start again → continue: the box is still removed.
	[Fact]
	public void ContinueBringsBackTheSavedGame()
	{
		NewGame();
		Run("tap 2 11", "click gui/actions/list/remove_box", "wait 12");
		Assert.False(Find("world/box").activeSelf);
		Save();
		// Resets the host and reloads the menu so that continue must rebuild the world from the
		// save.
		Host.Reset();
		SceneManager.LoadScene("main_menu");
		Host.Frame();
		Run("click menu/continue", "wait 0.5");
		Assert.False(Find("world/box").activeSelf);
		// The cabinet still being active shows the load kept the rest of the world.
		Assert.True(Find("world/cabinet").activeSelf);
	}

	// Every handler gets its values back in order: a save right after loading equals the save loaded, though the game changed in between;
	// funds, quest, renting, report, directives, mail, camera, poster and an NPC's stock come back as play left them.
	[Fact]
	public void LoadGivesEveryHandlerItsValues()
	{
		NewGame();
		Run("wait 3");
		var time = Get<TimeManager>("game/time");
		// From here on, every handler's saved state is changed: time, player position and private
		// theft counters, props, the mailbox animator, the status text, the agit machine, the end
		// game, renting, funds, quest, report, directives, mail, camera, poster and stock.
		Set(time, "day", 5);
		Set(time, "dayNow", false);
		var player = Get<Player>("player");
		Get<NavMeshAgent>("player").Warp(new Vector3(3, 4, 0));
		foreach (var (name, value) in new (string, object)[] { ("GlobalPenalties", 1), ("Penalties", 2), ("m_FirstSteal", false), ("m_DailyStealedItems", 3), ("m_GlobalStealedItems", 4) }) Set(player, name, value);
		((Inventory<InventoryItemBase>)player.GetType().GetField("m_StealedItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player)).Add(InventoryItemBase.FindItem("ring"));
		player.inventory.Add(InventoryItemBase.FindItem("watch"), 2);
		Find("world/box").SetActive(false);
		Get<SearchableProps>("world/apartment_1/table").Broke = false;
		Get<BoxCollider>("world/cabinet").enabled = false;
		Get<SearchableProps>("world/cabinet").Inventory.Clear();
		Find("world/apartment_2/dark_zone/shade").SetActive(true);
		var mailbox = Get<Animator>("world/mailbox");
		mailbox.SetFloat("shake", 0.75f); mailbox.SetInteger("letters", 3); mailbox.SetBool("has_mail", true);
		mailbox.enabled = Get<BoxCollider>("world/mailbox").enabled = false;
		Find("world/mailbox").AddComponent<BoxCollider>();
		Get<LocalizedText>("gui/status").text = "$status_off_duty";
		var agit = Get<SaveLoadAgitMachine>("world/agit_machine");
		agit.Props.enabled = agit.Npc.enabled = agit.NpcCollider.enabled = false;
		Get<EndGameController>("game/end").Death();
		Run("click world/apartment_2/label/rent_button", "click gui/rent/rent_button");
		// The funds become 100 + 150 = 250, the value checked after loading.
		Funds.instance.AddDialogueMoney(150); Funds.instance.AddDialogueSP(5);
		var quest = QuestManager.instance.m_Quests[0];
		quest.active = false; quest.complete = true; quest.Conditions[1].Count = 0; QuestManager.ActiveQuest = "";
		var ivan = Get<Npc>("world/apartment_1/ivan");
		ReportChecker.instance.AddRaport(new Raport(ivan, "$department", 0, 1, "01.03.1984", new[] { Dossier.instance.m_Evidence[0] }));
		Directives.instance.publishedDirectives.Add(Directives.instance.m_Directives[1]);
		MailboxController.instance.delivered.Add(MailboxController.instance.m_Letters[1]);
		Get<CameraDeviceController>("world/apartment_2/camera_spot").SetCamera((InventoryItemSpyDevice)InventoryItemBase.FindItem("spy_camera"));
		Get<PosterController>("world/poster_spot").AddPoster((InventoryItemFurniture)InventoryItemBase.FindItem("poster"));
		// Ivan's vodka stock drops by one, to the 2 checked after loading.
		ivan.SaleItems.Find("vodka").RemCount(1);
		Save();
		string saved = File.ReadAllText(Data());
		// The game changes after the save, time passes and the box is active again, so the checks
		// below prove the load overwrote these changes.
		Run("wait 2");
		Find("world/box").SetActive(true);
		Slc.LoadAutoSave();
		// Runs at most 30 frames while the loading screen is shown.
		for (int i = 0; i < 30 && Find("SaveLoadController/LoadScreen").activeSelf; i++) Host.Frame();
		// The money label reading "250" shows the UI was refreshed as well.
		Assert.Equal((250, 5, "250"), (Funds.instance.money, Funds.instance.statePoints, Get<Text>("gui/funds/money").text));
		// The quest is read again instead of reusing the reference taken before loading.
		quest = QuestManager.instance.m_Quests[0];
		Assert.Equal((false, true, 0, ""), (quest.active, quest.complete, quest.Conditions[1].Count, QuestManager.ActiveQuest));
		var (flat, petr) = (Get<Apartment>("world/apartment_2"), Get<Npc>("world/petr"));
		Assert.Equal((petr, flat, true, 1), (Assert.Single(flat.roomers), petr.apartment, flat.rented, Get<Door>("world/apartment_2/door").Settlers));
		Assert.Empty(NPCRespawnController.instance.ads);
		var report = Assert.Single(ReportChecker.instance.raports);
		Assert.Equal((Get<Npc>("world/apartment_1/ivan"), true, "vodka"), (report.npc, report.right, report.items[0].Item.name));
		Assert.Equal(new[] { 1, 2 }, Directives.instance.publishedDirectives.Select(d => d.number));
		Assert.Equal(2, MailboxController.instance.delivered.Count);
		Assert.Equal((1, "poster"), (Get<CameraDeviceController>("world/apartment_2/camera_spot").CurrentLevel(), Get<PosterController>("world/poster_spot").m_Poster.name));
		Assert.Equal(2, Get<Npc>("world/apartment_1/ivan").SaleItems.Find("vodka").count);
		Save();
		// Identical file text means every handler wrote back the same values, in the same order,
		// that it loaded.
		Assert.Equal(saved, File.ReadAllText(Data()));
	}

	// A handler whose id is taken is logged and its queue dropped.
	[Fact]
	public void DuplicateIdIsLoggedAndDropped()
	{
		NewGame();
		var dup = new GameObject("dup");
		// A second object claims the box's id with its own SaveLoadGameObject handler.
		dup.AddComponent<UniqueId>().UID = "box";
		dup.AddComponent<SaveLoadGameObject>();
		TextWriter log = new StringWriter(), err = Console.Error;
		// Redirects standard error to capture the log, and restores it once the save is done.
		Console.SetError(log);
		Save();
		Console.SetError(err);
		Assert.Contains("has the same UID", log.ToString());
		// The box queue holds only the values of one handler, so the duplicate's values were not
		// added.
		Assert.Equal(6, Read(Data())["box"].Count);
	}

	// GetSaves lists valid saves of the current profile, newest first, leaves out an unknown version and a corrupt meta file, moves stray .save/.jpg to OldSaves;
	// Load(meta) without its data file loads nothing and hides the loading screen.
	[Fact]
	public void GetSavesRules()
	{
		NewGame();
		var settings = BalanceSingleton<GameSettings>.instance;
		// Three saves: mode 0, mode 1, and a mode 2 save under version 1.0, which GetSaves must
		// leave out.
		Save();
		settings.CURRENT_MODE = 1;
		Save();
		settings.CURRENT_MODE = 2;
		SaveLoadData.VERSION = "1.0";
		Save();
		File.WriteAllText(Dir + "/a.save", "");
		File.WriteAllText(Dir + "/a.jpg", "");
		File.WriteAllText(Dir + "/corrupt.bin", "garbage");
		SaveLoadData[] saves = SaveLoadManager.GetSaves();
		// Only the mode 1 and mode 0 saves are listed, newest first.
		Assert.Equal(new[] { 1, 0 }, saves.Select(s => s.mode));
		// All three metas and the corrupt file remain, so GetSaves leaves entries out without
		// deleting them.
		Assert.Equal(4, Directory.GetFiles(Dir, "*.bin").Length);
		string old = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/PelbeVik/Company/Game/OldSaves/";
		// Stray .save and .jpg files are moved to OldSaves under the application data folder.
		Assert.True(File.Exists(old + "a.save") && File.Exists(old + "a.jpg") && !File.Exists(Dir + "/a.save") && !File.Exists(Dir + "/a.jpg"));

		// Deletes the newest save's data file, so loading it must change nothing.
		File.Delete(saves[0].file);
		GameObject world = Find("world");
		Slc.Load(saves[0]);
		Run("wait 1");
		Assert.Same(world, Find("world"));
		// The mode stays 2 and is not taken from the save's mode 1.
		Assert.Equal(2, settings.CURRENT_MODE);
		Assert.False(Find("SaveLoadController/LoadScreen").activeSelf);
		Assert.DoesNotContain(-80f, Volumes());

		SaveLoadManager.GetProfileManager().CreateProfile("Bob");
		// A newly created profile has no saves, so listing is limited to the current profile's
		// folder.
		Assert.Empty(SaveLoadManager.GetSaves());
	}
}
