using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity.Example;
using Xunit;

public class WalkDoorTalkTests : Harness
{
	static Player P => Player.instance;
	static Vector3 At => P.transform.position;
	static void Start() => Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1");
	static string Rows() => string.Join(",", Find("gui/actions/list").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

	// A floor tap walks, the skeleton faces the walking side; a second tap near the same spot runs, a far one walks.
	[Fact]
	public void TapWalksAndSecondNearTapRuns()
	{
		Start();
		var agent = Get<NavMeshAgent>("player");
		var skeleton = Find("player/skeleton").transform;
		Run("tap 8 10", "wait 0.3");
		Assert.Equal((2f, -1f), (agent.speed, skeleton.localScale.x));
		Run("tap 8.5 10");
		Assert.Equal(4f, agent.speed);
		Run("tap 2 10", "wait 0.5");
		Assert.Equal((2f, 1f), (agent.speed, skeleton.localScale.x));
		Run("wait 5");
		Assert.Equal(new Vector3(2, 10, 0), At);
	}

	// The menu lists the actions whose item is held; a chosen one walks to the nearest waypoint, lasts its Duration, then acts; a tap elsewhere cancels it.
	[Fact]
	public void ChosenActionWalksActsAfterItsDurationUnlessCancelled()
	{
		Start();
		Run("tap 15 7");
		Assert.Equal("search", Rows());
		P.inventory.Add(InventoryItemBase.FindItem("wrench"));
		Run("tap 15 7");
		Assert.Equal("search,repair", Rows());
		var door = Get<Door>("world/apartment_1/door");
		Run("tap 11.5 1.5");
		Assert.Equal("unlock,knock,peep", Rows());
		Run("click gui/actions/list/knock", "wait 2", "tap 5 5", "wait 8");
		Assert.False(door.KnockKnock);
		Run("tap 11.5 1.5", "click gui/actions/list/knock", "wait 3.2");
		Assert.Equal((new Vector3(9.5f, 1.5f, 0), false), (At, door.KnockKnock));
		Run("wait 0.8");
		Assert.True(door.KnockKnock);
	}

	// A BlockClicks action releases its own lock once, also when its target turns unavailable on arrival.
	[Fact]
	public void BlockClicksReleasesItsLockOnce()
	{
		Start();
		Run("tap 11.5 1.5", "click gui/actions/list/unlock", "wait 1");
		P.LockMovement();
		Get<Door>("world/apartment_1/door").Open(P.transform);
		Run("wait 6");
		Assert.True(P.IsLocked);
		P.UnlockMovement();
		Assert.False(P.IsLocked);
		Assert.False(Get<Apartment>("world/apartment_1").Access);
	}

	// Unlock locks clicks, lets the player through and targets the player until the dark zone shows; the door and apartment triggers open, close and set CurrentApartment.
	[Fact]
	public void UnlockedDoorOpensAndClosesAsThePlayerWalksThrough()
	{
		Start();
		var apt = Get<Apartment>("world/apartment_1");
		var door = apt.GetComponentInChildren<Door>();
		var sounds = door.GetComponents<AudioSource>();
		var shade = Find("world/apartment_1/dark_zone/shade");
		Run("tap 11.5 1.5", "click gui/actions/list/unlock", "wait 2", "tap 5 10", "wait 3.3");
		Assert.Equal((true, false), (P.IsLocked, door.FullPermission));
		Assert.Equal(new Vector3(9.5f, 1.5f, 0), At);
		Run("wait 0.5");
		Assert.Equal((false, true, true, P.transform, false), (P.IsLocked, door.FullPermission, apt.Access, apt.Target, shade.activeSelf));
		Run("wait 1");
		Assert.True(apt.Target == null && shade.activeSelf);
		sounds[0].Stop(); sounds[1].Stop();
		Run("tap 15 1.5", "wait 1");
		Assert.Equal((true, "door_open", false), (door.IsOpened(), sounds[0].isPlaying ? sounds[0].clip.name : null, sounds[1].isPlaying));
		Run("wait 0.5");
		Assert.Equal((false, true, apt), (door.IsOpened(), door.IsVisualOpened(), P.CurrentApartment));
		Assert.Equal(("door_close", 1f), (sounds[1].clip.name, sounds[1].playDelay));
		Run("wait 1");
		Assert.False(door.IsVisualOpened());
		Run("tap 15 8", "wait 4", "tap 5 8", "wait 6");
		Assert.True(P.CurrentApartment == null && !apt.Access && !door.FullPermission);
	}

	// Unlock needs someone living there, knock needs a rented apartment and sets KnockKnock only with Settlers; peep shows a growing cone, cancelling hides it.
	[Fact]
	public void DoorActionsFollowTheirConditions()
	{
		Start();
		var apt = Get<Apartment>("world/apartment_2");
		var door = apt.GetComponentInChildren<Door>();
		var cone = door.PeepCone.transform;
		Run("tap 11.5 18.5", "click gui/actions/list/unlock", "tap 11.5 18.5", "click gui/actions/list/knock", "wait 1");
		Assert.Equal((new Vector3(5, 10, 0), false), (At, P.IsLocked));
		apt.rented = true;
		Run("tap 11.5 18.5", "click gui/actions/list/knock", "wait 7");
		Assert.False(door.KnockKnock);
		apt.Rent(new[] { Get<Npc>("world/petr") });
		Run("tap 11.5 18.5", "click gui/actions/list/knock", "wait 2");
		Assert.True(door.KnockKnock);
		Run("tap 11.5 18.5", "click gui/actions/list/peep", "wait 0.8");
		float y = cone.localScale.y;
		Run("wait 0.3");
		Assert.True(door.PeepCone.activeSelf && y > 0.1f && cone.localScale.y > y);
		Run("tap 5 10");
		Assert.False(door.PeepCone.activeSelf);
	}

	// A tap on Ivan walks there and runs his dialogue line by line with its commands; the end releases time, camera and movement; busy in his shop, he only thinks.
	[Fact]
	public void TalkRunsTheDialogueAndReleasesAtTheEnd()
	{
		Start();
		var ivan = Get<Npc>("world/apartment_1/ivan");
		var line = Get<Text>("gui/dialogue/panel/line");
		var cam = Get<RTSCameraController>("camera");
		Run("tap 20 7", "wait 7.1");
		Assert.Equal((ivan, true, true, -1f, 1f), (P.Interlocutor, ivan.IsPaused(), P.IsLocked, ivan.transform.localScale.x, Time.timeScale));
		Assert.Equal("Ivan: Good evening, landlord.", line.text);
		Run("wait 0.5", "click gui/dialogue/panel/continue");
		Assert.Equal((0f, true), (Time.timeScale, cam.LockDrag));
		var photo = Get<Toggle>("gui/inventory/panel/list/photo");
		Assert.Equal((true, false), (Get<Toggle>("gui/inventory_toggle").isOn, photo.isOn));
		Run("wait 0.6");
		Assert.True(photo.isOn);
		Run("click gui/dialogue/panel/continue");
		Assert.Equal(("Ivan: Want to buy something?", 0, 150, 5), (line.text, P.inventory.Count(), Funds.instance.money, Funds.instance.statePoints));
		Run("click gui/dialogue/panel/continue", "click gui/dialogue/panel/continue", "wait 0.6");
		Assert.Equal((false, false, 1f, true), (P.IsLocked, cam.LockDrag, Time.timeScale, Find("gui/shop").activeSelf));
		Assert.Null(P.Interlocutor);
		Run("tap 20 7", "wait 1");
		Assert.Equal((true, new Vector3(18.5f, 7, 0), false), (Find("world/apartment_1/ivan/thought").activeSelf, At, line.isActiveAndEnabled));
	}

	// An unavailable NPC shows its thought and nothing starts; once free she talks and is released at the end.
	[Fact]
	public void UnavailableNpcOnlyThinksAndTalkReleasesTheNpc()
	{
		Start();
		var olga = Get<Npc>("world/apartment_1/olga");
		olga.Pause();
		Run("tap 20 4", "wait 1");
		Assert.Equal((true, new Vector3(5, 10, 0)), (olga.m_Thought.gameObject.activeSelf, At));
		olga.Resume();
		Run("tap 20 4", "wait 8");
		Assert.Equal(("Olga: Not now, I am busy.", true, false), (Get<Text>("gui/dialogue/panel/line").text, olga.IsPaused(), olga.m_Thought.gameObject.activeSelf));
		Run("click gui/dialogue/panel/continue");
		Assert.True(!olga.IsPaused() && P.Interlocutor == null);
	}

	// Unknown items and bad numbers are logged and skipped; nopenalties clears the penalties.
	[Fact]
	public void BadDialogueCommandsAreLoggedAndSkipped()
	{
		Start();
		var (log, stderr) = (new StringWriter(), Console.Error);
		Console.SetError(log);
		typeof(Player).GetProperty("Penalties").SetValue(P, 2);
		foreach (var c in new[] { "give_item vodka", "get_item nothing", "money ten", "state_points x", "nopenalties" })
			Get<ExampleDialogueUI>("gui/dialogue").RunCommand(c.Split(' ')[0], c.Split(' ').Skip(1).ToArray());
		Console.SetError(stderr);
		Assert.Equal((100, 0, 0, 0), (Funds.instance.money, Funds.instance.statePoints, P.Penalties, P.inventory.Count()));
		foreach (var s in new[] { "vodka not found", "nothing not found", "bad money value: ten", "bad state_points value: x" })
			Assert.Contains(s, log.ToString());
	}
}
