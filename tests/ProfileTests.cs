/*
 * Tests of the profile menu: each test drives the fresh main menu with typed commands through
 * Harness.Run, then checks the profile folders under SaveLoadManager.m_Path and the menu's
 * objects. As the asserts show, each profile is a folder holding a "profile" file whose first line
 * is the name and whose second line is "current" only for the current profile. The helpers create
 * profiles in order, read one profile's file by its name and list the names shown in the rows. The
 * settings and purchase tests restart the menu scene on the same folder, so that the start reads
 * the disk again.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : Harness
{
	/// <summary>
	/// Rows takes a 1-based row number, so Rows + 2 reaches "menu/ProfilesWindow/List/row#2".
	/// </summary>
	const string New = "menu/NewProfileWindow/", Rows = "menu/ProfilesWindow/List/row#";

	static void Create(params string[] names)
	{
		foreach (var n in names)
		{
			// Waits at least 20 ms before each profile, so every profile is created later than the
			// one before it; the newest-first order asserted below then follows the order of the
			// names.
			System.Threading.Thread.Sleep(20);
			Run("click menu/new_profile", $"type {New}ProfileNameField {n}", $"click {New}OK");
		}
	}

	/// <summary>
	/// Single throws unless exactly one folder's file starts with that name; a folder without a
	/// "profile" file makes ReadAllLines throw, which is why ChosenRowBecomesCurrent deletes
	/// "stray" before calling this.
	/// </summary>
	static string[] FileOf(string name) =>
		Directory.GetDirectories(SaveLoadManager.m_Path).Select(d => File.ReadAllLines(d + "/profile")).Single(l => l[0] == name);

	/// <summary>
	/// One child of the list is not counted as a row, so 3 children give rows 1 and 2.
	/// </summary>
	static string[] Names() => Enumerable.Range(1, Find("menu/ProfilesWindow/List").transform.childCount - 1).Select(i => Get<Text>(Rows + i + "/name").text).ToArray();

	static string Shown() => Get<Text>("menu/profile_name").text;

	// With no profile the new-profile window opens without cancel; a typed name + OK makes the current profile.
	[Fact]
	public void CreatedProfileIsOnDiskAndReadBackAsCurrent()
	{
		// The harness starts on an empty saves folder, so the window opens by itself and cannot be
		// cancelled.
		Assert.True(Find("menu/NewProfileWindow").activeSelf);
		Assert.False(Find("menu/NewProfileWindow/cancel").activeSelf);

		// Run returns what the commands printed, so "" means neither command printed anything.
		Assert.Equal("", Run("type menu/NewProfileWindow/ProfileNameField Alice", "click menu/NewProfileWindow/OK"));

		string folder = Assert.Single(Directory.GetDirectories(SaveLoadManager.m_Path));
		Assert.Equal(new[] { "Alice", "current" }, File.ReadAllLines(Path.Combine(folder, "profile")));
		Assert.False(Find("menu/NewProfileWindow").activeSelf);
		Assert.Equal("Alice", Get<Text>("menu/profile_name").text);

		// ReadProfileInfo reads the files again, so the current profile below comes from disk.
		ProfileManager profiles = SaveLoadManager.GetProfileManager();
		profiles.ReadProfileInfo();
		Assert.Equal("Alice", profiles.GetCurrentProfile().name);
		Assert.Equal(folder, profiles.GetCurrentProfile().folderName);
	}

	// An empty name does nothing; Show() fills DefaultName, with cancel, on the close stack; a taken name shows "already exists".
	[Fact]
	public void NewProfileRules()
	{
		// The first OK, on an empty field, creates nothing; the Single check then proves that only
		// Alice's folder exists.
		Run($"click {New}OK", $"type {New}ProfileNameField Alice", $"click {New}OK");
		Assert.Single(Directory.GetDirectories(SaveLoadManager.m_Path));
		Run("click menu/new_profile");
		Assert.Equal("Player", Get<InputField>(New + "ProfileNameField").text);
		Assert.True(Find(New + "cancel").activeSelf);
		// Being last on the stack makes this window the top one to close.
		Assert.Equal(Get<CloseableWindow>("menu/NewProfileWindow"), CloseableWindow.stack.Last());
		Run($"type {New}ProfileNameField Alice", $"click {New}OK");
		Assert.True(Find(New + "already_exists").activeSelf);
		Assert.Single(Directory.GetDirectories(SaveLoadManager.m_Path));
	}

	// The list shows every profile (newest first), past a folder without a profile file; a clicked row becomes current and the window closes.
	[Fact]
	public void ChosenRowBecomesCurrent()
	{
		Create("Alice", "Bob");
		// A folder without a profile file, which the list must pass over.
		Directory.CreateDirectory(SaveLoadManager.m_Path + "stray");
		Run("click menu/profiles");
		Assert.Equal(new[] { "Bob", "Alice" }, Names());
		Directory.Delete(SaveLoadManager.m_Path + "stray");
		// Rows run newest first, so row 2 is Alice.
		Run($"click {Rows}2");
		// Choosing rewrites both files: only the chosen profile keeps the "current" line.
		Assert.Equal(new[] { "Alice", "current" }, FileOf("Alice"));
		Assert.Equal(new[] { "Bob" }, FileOf("Bob"));
		Assert.Equal("Alice", Shown());
		Assert.False(Find("menu/ProfilesWindow").activeSelf);
	}

	// The add button hides once there are 15 profiles.
	[Fact]
	public void AddButtonHidesAtFifteen()
	{
		// Fourteen profiles through Create; the fifteenth goes through the window's own add
		// button.
		Create(Enumerable.Range(1, 14).Select(i => "P" + i).ToArray());
		Run("click menu/profiles");
		Assert.True(Find("menu/ProfilesWindow/add").activeSelf);
		Run("click menu/ProfilesWindow/add", $"type {New}ProfileNameField P15", $"click {New}OK");
		Assert.Equal(15, Names().Length);
		Assert.False(Find("menu/ProfilesWindow/add").activeSelf);
	}

	// A row's rename button fills in the name; a new name renames the file, keeping "current".
	[Fact]
	public void RenamedProfileKeepsCurrent()
	{
		Create("Alice", "Bob");
		// Row 1 is Bob, the newest profile and the current one.
		Run("click menu/profiles", $"click {Rows}1/rename_button");
		Assert.Equal("Bob", Get<InputField>("menu/RenameProfileWindow/ProfileNameField").text);
		Run("type menu/RenameProfileWindow/ProfileNameField Carl", "click menu/RenameProfileWindow/OK");
		Assert.Equal(new[] { "Carl", "current" }, FileOf("Carl"));
		Assert.Equal("Carl", Shown());
		Assert.Equal(new[] { "Carl", "Alice" }, Names());
		Assert.False(Find("menu/RenameProfileWindow").activeSelf);
	}

	// A taken name, its own included, shows "already exists"; empty does nothing; another row stays not current.
	[Fact]
	public void RenameRules()
	{
		Create("Alice", "Bob");
		Run("click menu/profiles", $"click {Rows}2/rename_button");
		// Row 2 is Alice, so "Alice" is its own name and "Bob" belongs to the other row; only the
		// non-empty names raise the message, which is dismissed each round.
		foreach (var name in new[] { "Alice", "Bob", "" })
		{
			Run("type menu/RenameProfileWindow/ProfileNameField " + name, "click menu/RenameProfileWindow/OK");
			Assert.Equal(name != "", Find("menu/RenameProfileWindow/already_exists").activeSelf);
			Run("click menu/RenameProfileWindow/already_exists/OK");
		}
		Assert.Equal(new[] { "Bob", "Alice" }, Names());
		Run("type menu/RenameProfileWindow/ProfileNameField Dan", "click menu/RenameProfileWindow/OK");
		// Alice was not current, so after the rename Dan's file has only the name line.
		Assert.Equal(new[] { "Dan" }, FileOf("Dan"));
	}

	// RealDeletionOfProfile: deleting keeps the same profile selected; deleting the current one selects the previous; the last one stays.
	[Fact]
	public void DeletionKeepsSelection()
	{
		Create("Alice", "Bob", "Carl");
		// Row 3 is Alice, the oldest, made current; after reopening, row 1 is Carl, the one
		// deleted.
		Run("click menu/profiles", $"click {Rows}3", "click menu/profiles", $"click {Rows}1/delete_button");
		Assert.True(Find("menu/ConfirmDeleteWindow").activeSelf);
		Run("click menu/ConfirmDeleteWindow/yes");
		Assert.Equal(2, Directory.GetDirectories(SaveLoadManager.m_Path).Length);
		Assert.Equal(new[] { "Bob", "Alice" }, Names());
		Assert.Equal("Alice", Shown());
		Assert.Equal(new[] { "Alice", "current" }, FileOf("Alice"));
		// Row 2 is now Alice, the current profile, so deleting it moves the selection to Bob.
		Run($"click {Rows}2/delete_button", "click menu/ConfirmDeleteWindow/yes");
		Assert.Equal("Bob", Shown());
		// Bob is the only profile left: its delete button opens no confirmation, and Bob stays
		// current.
		Run($"click {Rows}1/delete_button");
		Assert.False(Find("menu/ConfirmDeleteWindow").activeSelf);
		Assert.Equal(new[] { "Bob", "current" }, FileOf("Bob"));
	}

	// The start applies the current profile's GameSettings.ini; missing values leave the defaults.
	[Fact]
	public void SettingsAppliedAtStart()
	{
		Create("Alice");
		var keys = new System.Collections.Generic.Dictionary<KB.KeyTypes, KeyCode> { [KB.KeyTypes.Book] = KeyCode.Q };
		// Values match the setting names by index; vsync true is checked below as vSyncCount 1.
		object[] values = { -10f, -20f, -30f, (int)SystemLanguage.German, keys, 2, true };
		string[] names = { "music_volume", "sound_volume", "environment_volume", "localization", "keys", "quality", "vsync" };
		for (int i = 0; i < 7; i++) SaveLoadManager.UserSettings.SetValue(names[i], values[i]);
		SaveLoadManager.UserSettings.Save();
		// A mixer without a stored "Volume" gives 1, which is the value the default case expects.
		float Volume(AudioMixer m) => m.GetFloat("Volume", out float v) ? v : 1;
		// Restart reloads the menu scene, so the start applies the saved file.
		Restart();
		var c = SaveLoadController.instance;
		Assert.Equal(new[] { -10f, -20f, -30f }, new[] { Volume(c.MusicMixer), Volume(c.SoundMixer), Volume(c.EnvironmentMixer) });
		Assert.Equal(SystemLanguage.German, Get<Localization>("Localization").m_Language);
		// KB's key map is private and static, so it is read by reflection.
		Assert.Equal(KeyCode.Q, ((IDictionary)typeof(KB).GetField("m_Keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[KB.KeyTypes.Book]);
		Assert.Equal((2, 1), (QualitySettings.GetQualityLevel(), QualitySettings.vSyncCount));

		// An empty JSON object leaves every setting missing, so every value below must fall back
		// to its default.
		File.WriteAllText(SaveLoadManager.GetProfileManager().GetCurrentProfile().folderName + "/GameSettings.ini", "{}");
		Restart();
		c = SaveLoadController.instance;
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Volume(c.MusicMixer), Volume(c.SoundMixer), Volume(c.EnvironmentMixer) });
		Assert.Equal(default(SystemLanguage), Get<Localization>("Localization").m_Language);
		Assert.Equal((0, 0), (QualitySettings.GetQualityLevel(), QualitySettings.vSyncCount));
	}

	/// <summary>
	/// Unlike the Harness constructor, this keeps the saves path and version, so the created
	/// profiles survive the restart.
	/// </summary>
	static void Restart()
	{
		Host.Reset();
		SceneManager.LoadScene("main_menu");
		Host.Frame();
	}

	// Nothing in a start writes v.vld; onPurchase writes it, and ReadProfileInfo calls onPurchase once it exists.
	[Fact]
	public void PurchaseMark()
	{
		Create("Alice");
		int calls = 0;
		var purchase = PurchaseManager.instance;
		purchase.onPurchase += () => calls++;
		SaveLoadManager.GetProfileManager().ReadProfileInfo();
		Assert.False(File.Exists(SaveLoadManager.m_Path + "v.vld"));
		purchase.onPurchase();
		Assert.True(File.Exists(SaveLoadManager.m_Path + "v.vld"));
		SaveLoadManager.GetProfileManager().ReadProfileInfo();
		// One call comes from the direct invoke and one from the second ReadProfileInfo; the first
		// one, run before v.vld existed, made none.
		Assert.Equal(2, calls);
	}
}
