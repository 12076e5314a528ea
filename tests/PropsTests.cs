/*
 * Drives the game through Harness.Run script commands (taps at world points, clicks on UI paths,
 * waits in seconds) to check searchable props, theft limits, repair and breaking, spy devices,
 * posters, and the mailbox, phone and worktable. Each test starts with NewGame. It then reaches
 * objects through Act, which taps a spot and picks a row from the action menu that opens. Take and
 * Held check where items end up. Most tests first search the cabinet at 2,3 to get the items later
 * steps need.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropsTests : Harness
{
	static void NewGame() => Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1");

	/// <summary>
	/// Taps the point, clicks the named row in the action menu and waits long enough for the walk
	/// and the action to finish. The combined script output must not contain "error", so a missing
	/// row or failed click fails the test here.
	/// </summary>
	static void Act(int x, int y, string action, int wait = 2) =>
		Assert.DoesNotContain("error", Run($"tap {x} {y}", $"click gui/actions/list/{action}", $"wait {wait}"));

	/// <summary>
	/// Needs the props list to be open, for example right after a search, or the take click reports
	/// an error.
	/// </summary>
	static void Take(string item) => Assert.DoesNotContain("error", Run($"click gui/props/list/{item}/take"));

	/// <summary>
	/// Returns the player's stack of that item; tests read null as not held and count as the stack
	/// size.
	/// </summary>
	static InventoryItemBase Held(string name) => Player.instance.inventory.Find(name);

	static Apartment Apt2 => Get<Apartment>("world/apartment_2");

	/// <summary>
	/// Opens the ads from the apartment_2 label, rents the current ad and closes the window, which
	/// leaves apartment_2 occupied.
	/// </summary>
	static void Rent2() => Run("click world/apartment_2/label/rent_button", "click gui/rent/rent_button", "click gui/rent/close");

	// Search lists, take moves, walking off closes the list; money turns into blackmail money after 0.5 s; occupied+locked: only FullAccess goes.
	[Fact]
	public void SearchTakeAndMoney()
	{
		NewGame();
		Act(2, 3, "search", 5);
		// Names are compared as the raw text of each view's name field, in the order the views sit
		// under the list.
		Assert.Equal("$item_wrench $item_spy_camera $item_spy_tap $item_poster", string.Join(" ", Array.ConvertAll(Find("gui/props/list").GetComponentsInChildren<InventoryItemView>(), v => v.m_NameText.text)));
		Take("wrench");
		Assert.NotNull(Held("wrench"));
		// The reference held by the player is no longer in the cabinet, so the item moved instead
		// of being copied.
		Assert.False(Get<SearchableProps>("world/cabinet").Inventory.Contains(Held("wrench")));
		// A floor tap away from the cabinet walks the player off, which must close the props
		// window.
		Run("tap 8 10");
		Assert.False(Find("gui/props").activeSelf);

		Act(20, 14, "search", 12);
		Take("money");
		// At 0.3 s the funds still read 100. By 0.6 s the taken money has turned into 100 more and
		// is no longer held.
		Run("wait 0.3");
		Assert.Equal(100, Funds.instance.money);
		Run("wait 0.3");
		Assert.Equal(200, Funds.instance.money);
		Assert.Null(Held("money"));

		Rent2();
		Apt2.FullAccess = true;
		// Closes the window left open by the money search, so the final check sees only the new
		// search's effect.
		Run("click gui/props/close");
		// The search is expected to use up FullAccess without opening the list.
		Act(20, 14, "search");
		Assert.False(Apt2.FullAccess);
		Assert.False(Find("gui/props").activeSelf);
	}

	// Theft: first asks $9141; once per item and visit; daily*global > StealLimit: items leave, penalty, alarm, escort.
	[Fact]
	public void TheftLimitEscortsPlayerOut()
	{
		NewGame();
		// Adds a second radio so that two takes stack into a count of 2.
		Get<SearchableProps>("world/apartment_2/wardrobe").Inventory.Add(InventoryItemBase.FindItem("radio"));
		Act(20, 14, "search", 12);
		Take("watch");
		Assert.Equal("$9141", Get<Text>("gui/message_box/text").text);
		Assert.Null(Held("watch"));
		// After the message is confirmed, a second take of the watch goes through.
		Run("click gui/message_box/ok");
		foreach (var item in new[] { "radio", "radio", "watch", "money", "ring" }) Take(item);
		Assert.Equal(2, Held("radio").count);
		Assert.Equal(0, Player.instance.Penalties);

		// The sixth theft crosses the limit: one penalty, the alarm, every stolen item leaves the
		// inventory and the window closes.
		Take("vase");
		Assert.Equal(1, Player.instance.Penalties);
		Assert.Equal(1, Player.instance.GlobalPenalties);
		Assert.True(Get<AudioSource>("game/music/alarm").isPlaying);
		Assert.Equal("money", Assert.Single(Player.instance.inventory).name);
		Assert.False(Find("gui/props").activeSelf);
		// Eight seconds cover the escort out of the apartment to 9.5,18.5.
		Run("wait 8");
		Assert.Null(Player.instance.CurrentApartment);
		Assert.Equal(new Vector3(9.5f, 18.5f, 0), Player.instance.transform.position);
	}

	// Broken table shows its icon; Repair uses one wrench, roomers look; breaking needs roomers; RemoveBox.
	[Fact]
	public void BrokeRepairAndRemoveBox()
	{
		NewGame();
		var table = Get<SearchableProps>("world/apartment_1/table");
		var icon = Find("gui/icons/broke_icon(Clone)#2");
		Assert.True(table.Broke);
		Assert.True(icon.activeSelf);
		// A second wrench is added so that after the repair one is still held.
		Get<SearchableProps>("world/cabinet").Inventory.Add(InventoryItemBase.FindItem("wrench"));
		Act(2, 3, "search", 5);
		Take("wrench"); Take("wrench");
		Act(15, 7, "repair", 8);
		Assert.False(table.Broke);
		Assert.False(icon.activeSelf);
		Assert.Equal(1, Held("wrench").count);
		// Three seconds later both roomers stand at 13.8,7 and run the repaired action.
		Run("wait 3");
		foreach (var npc in new[] { "ivan", "olga" })
		{
			Assert.Equal("repaired", Get<Npc>("world/apartment_1/" + npc).CurrentAction.name);
			Assert.Equal(new Vector3(13.8f, 7, 0), Find("world/apartment_1/" + npc).transform.position);
		}

		Assert.True(table.TryToBroke());
		Assert.True(icon.activeSelf);
		// The wardrobe's apartment has no roomers yet, so breaking it fails.
		Assert.False(Get<SearchableProps>("world/apartment_2/wardrobe").TryToBroke());
		var box = Get<SearchableProps>("world/box");
		// DoBroke leaves the box unbroken.
		box.DoBroke();
		Assert.False(box.Broke);

		Act(2, 11, "remove_box", 10);
		Assert.False(box.gameObject.activeSelf);
		Assert.Empty(box.Inventory);
	}

	// Camera install/uninstall; occupied+locked: only FullAccess goes; the tap's action runs.
	[Fact]
	public void SpyDevices()
	{
		NewGame();
		Act(2, 3, "search", 5);
		Take("spy_camera"); Take("spy_tap");
		var spot = Get<CameraDeviceController>("world/apartment_2/camera_spot");
		Act(16, 17, "install_camera", 12);
		Assert.Equal(1, spot.CurrentLevel());
		Assert.Null(Held("spy_camera"));
		Act(16, 17, "uninstall_camera");
		Assert.Equal(-1, spot.CurrentLevel());
		Assert.NotNull(Held("spy_camera"));

		Rent2();
		Apt2.FullAccess = true;
		Act(16, 17, "install_camera");
		Assert.False(Apt2.FullAccess);
		Assert.Equal(-1, spot.CurrentLevel());
		Assert.NotNull(Held("spy_camera"));

		// The player walks to 18.8,14 and keeps the tap in the inventory.
		Act(20, 14, "install_tap", 5);
		Assert.Equal(new Vector3(18.8f, 14, 0), Player.instance.transform.position);
		Assert.NotNull(Held("spy_tap"));
	}

	// AddPoster hangs one poster unit and discards the old poster; RemovePoster puts it back.
	[Fact]
	public void Posters()
	{
		NewGame();
		Act(2, 3, "search", 5);
		Take("poster");
		var place = Get<PosterController>("world/poster_spot");
		Act(2, 7, "add_poster", 4);
		Assert.Equal("poster", place.m_Poster.name);
		Assert.Empty(Player.instance.inventory);
		Act(2, 7, "remove_poster");
		Assert.True(place.IsEmpty());
		Assert.Equal("poster", Assert.Single(Player.instance.inventory).name);
	}

	// Mailbox lists letters; phone in use until the dialogue ends; worktable opens.
	[Fact]
	public void MailboxPhoneWorktable()
	{
		NewGame();
		Act(2, 15, "open_mailbox", 4);
		Assert.Equal("$letter_1\n", Get<Text>("world/mailbox/window/letters").text);
		Run("click world/mailbox/window/close");

		var phone = Get<SpyPhone>("world/phone");
		Act(6, 19, "call", 5);
		// The phone stays in use until the dialogue is continued and a second has passed.
		Assert.True(phone.InUse);
		Assert.Contains("Ministry", Get<Text>("gui/dialogue/panel/line").text);
		Run("click gui/dialogue/panel/continue", "wait 1");
		Assert.False(phone.InUse);

		Act(8, 1, "open_worktable", 10);
		Assert.True(Find("gui/worktable").activeSelf);
	}
}
