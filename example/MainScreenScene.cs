// The main_screen scene as Unity's scene file holds it: the world, the player, the camera, the game's managers (windows: MainScreenGui.cs).
// Screen point = world x,y. Everything stands on z = 0; the floor's face is at z = 0, clickable boxes reach z = -0.5.
using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using B = Build;
using State = Player.ActivityState;

public static partial class MainScreenScene
{
	/// <summary>
	/// Layer indices. Objects made by At stay on layer 0, apartments are moved to layer 2, the
	/// player's Mask is 1 &lt;&lt; 0 = 1 and its BlockingMask is 1 &lt;&lt; 5 = 32.
	/// </summary>
	const int Clickable = 0, NoRaycast = 2, UI = 5;

	// Yarn source of every dialogue of the scene (a node per NPC).
	const string Dialogues = @"
title: ivan
---
Ivan: Good evening, landlord.
<<get_item photo>>
Ivan: Hold this photo... no, give it back.
<<give_item photo>>
<<money 50>>
<<state_points 5>>
<<nopenalties>>
Ivan: Want to buy something?
<<shop>>
Ivan: Come again.
===
" + "title: olga\n---\nOlga: Not now, I am busy.\n===\ntitle: petr\n---\nPetr: I am looking for a flat.\n===\n"
		+ "title: phone_call\n---\nVoice: This is the Ministry. Report everything you see.\n===";

	/// <summary>
	/// Shared by the helpers. Flat parents apartments under s_World and Figure places its object
	/// there, so s_World must be set before either runs. Gui parents the end controller under
	/// s_Game.
	/// </summary>
	static Transform s_Game, s_World;
	/// <summary>
	/// Each Flat call overwrites this with its own label's rent button. After both apartments it
	/// holds apartment_2's button, which Build then wires to the rent window.
	/// </summary>
	static Button s_RentLabel;

	/// <summary>
	/// The order of steps carries dependencies. Assets come before the objects using them, apt1 is
	/// rented before Gui reads its roomers, and s_Game is set before Gui. The gui is built before
	/// the player looks up its pause toggle and puts its pointer there.
	/// </summary>
	public static void Build()
	{
		// Project assets the scene refers to: items, NPC data, sounds, the balance settings.
		InventoryItem vodka = Item<InventoryItem>("vodka", 10), cigarettes = Item<InventoryItem>("cigarettes", 5), leaflet = Item<InventoryItem>("leaflet", 3);
		// Prices pass through Item. For example, vodka becomes an asset named "vodka" with Name
		// "$item_vodka", Price 10 and Description "$item_vodka_text".
		InventoryItem watch = Item<InventoryItem>("watch", 30), wrench = Item<InventoryItem>("wrench", 0);
		var money = Item<InventoryItemMoney>("money", 0); money.Nominal = 100;
		var camera = Item<InventoryItemSpyDevice>("spy_camera", 0); camera.Level = 1;
		var tap = Item<InventoryItemSpyDevice>("spy_tap", 0); tap.Type = InventoryItemSpyDevice.DeviceType.Tap;
		var poster = Item<InventoryItemFurniture>("poster", 0);
		Item<InventoryItem>("photo", 0); // given by Ivan's get_item
		// The loaded balance asset gets the scene's references (the broke icon prefab, the NPCs' look-at-repair action).
		var settings = BalanceSingleton<GameSettings>.instance;
		var prefabs = B.Node("prefabs").transform;
		// The broke icon prefab lives under the prefabs node, inactive and 32 by 32.
		settings.m_BrokeIcon = Rect<Image>("broke_icon", prefabs, 32, 32, false);
		settings.m_RepairedAction = B.Asset<NPCAction>("repaired");
		var job = B.Asset<NpcJob>("worker"); job.SreId = 301;

		// The world: floor, corridor (x < 11), apartment_1 (x 12..22, y 0..9), apartment_2 (x 12..22, y 11..20).
		var world = s_World = B.Node("world").transform;
		// The box is 26 by 22 around (12, 10), so it covers x -1..25 and y -1..21. Its centre at z
		// 0.5 with depth 1 puts it at z 0..1, so its near face lies at z = 0.
		B.Box(At("floor", world, 12, 10, false), new Vector3(26, 22, 1)).center = new Vector3(0, 0, 0.5f);
		// apartment_1 sits at (17, 4.5) with a 10 by 9 box. Its door at y 1.5 is below the centre,
		// so Flat puts the label one unit above the centre, at y 5.5.
		var apt1 = Flat("apartment_1", 4.5f, 1.5f);
		// apartment_2's door at y 18.5 is above its centre at 15.5, so its label sits at y 14.5.
		var apt2 = Flat("apartment_2", 15.5f, 18.5f);
		var ivan = Person("ivan", apt1.transform, 20, 7, 45, "male", job);
		var olga = Person("olga", apt1.transform, 20, 4, 38, "female", job);
		// petr stands outside both apartments, at x 30. He is the only NPC of the respawn
		// controller's ad.
		var petr = Person("petr", world, 30, 10, 29, "male", job);
		// Ivan sells three vodka and five cigarettes, plus a leaflet added without a count.
		ivan.SaleItems.Add(vodka, 3); ivan.SaleItems.Add(cigarettes, 5); ivan.SaleItems.Add(leaflet);
		// Rent runs here, before Gui reads apt1.roomers to make the dossier buttons.
		apt1.Rent(new[] { ivan, olga });
		// apartment_1 is rented, so its label's rent button is hidden. apartment_2's button stays
		// and opens the rent window.
		apt1.transform.Find("label/rent_button").gameObject.SetActive(false);

		// These action objects are shared: search goes to four props and installTap to two.
		var search = Act("search", new Player.Search(), State.Search, 1);
		var installTap = Act("install_tap", new Player.InstallTap(), State.InstallingCamera, 1, tap);
		var cabinet = Props("cabinet", world, 2, 3, search);
		foreach (var item in new InventoryItemBase[] { wrench, camera, tap, poster }) cabinet.Inventory.Add(item);
		var wardrobe = Props("wardrobe", apt2.transform, 20, 14, search, installTap);
		foreach (var item in new InventoryItemBase[] { money, watch, Item<InventoryItem>("radio", 40), Item<InventoryItem>("ring", 50), Item<InventoryItem>("vase", 20) }) wardrobe.Inventory.Add(item);
		// The table gets a repair action needing the wrench, and BrokenAtStart breaks it on the
		// first frame.
		Props("table", apt1.transform, 15, 7, search, Act("repair", new Player.Repair(), State.Search, 1, wrench), installTap).gameObject.AddComponent<BrokenAtStart>();
		var box = Props("box", world, 2, 11, search, Act("remove_box", new Player.RemoveBox(), State.Search, 1)); box.Inventory.Add(Item<InventoryItem>("newspaper", 0));
		// Saved gives the spot's object its id, and the controller sits next to the spot's
		// ActionsList.
		B.Saved<CameraDeviceController>(Spot("camera_spot", apt2.transform, 16, 17, Act("install_camera", new Player.InstallCamera(), State.InstallingCamera, 1, camera),
			Act("uninstall_camera", new Player.UninstallCamera(), State.InstallingCamera, 1)), "camera_spot");
		B.Saved<PosterController>(Spot("poster_spot", world, 2, 7, Act("add_poster", new Player.AddPoster(), State.IdleOrWalk, 1, poster),
			Act("remove_poster", new Player.RemovePoster(), State.IdleOrWalk, 1)), "poster_spot").m_Poster = Item<InventoryItemFurniture>("old_poster", 0);
		Spot("worktable", world, 8, 1, Act("open_worktable", new Player.OpenWorktable(), State.Seat, 0.5f));

		var mailbox = Spot("mailbox", world, 2, 15, Act("open_mailbox", new Player.OpenMailbox(), State.IdleOrWalk, 0.5f));
		var animator = mailbox.AddComponent<Animator>();
		// Its controller's parameters (the stand-in declares each as it is first set), a trigger among them.
		animator.SetBool("has_mail", false); animator.SetInteger("letters", 0); animator.SetFloat("shake", 0.25f); animator.SetTrigger("open");
		B.Saved<SaveLoadAnimator>(mailbox, "mailbox");
		// Given the names of the Animator added above and of the BoxCollider that At made.
		mailbox.AddComponent<SaveLoadComponents>().ComponentsNames = new[] { "Animator", "BoxCollider" };
		var letters = B.Add<MailboxWindow>("window", mailbox.transform, false);
		letters.m_Letters = B.Text("letters", letters.transform); Close(letters.transform, letters, "Close");

		// The phone is an Npc on a clickable spot. Its DialogId names the phone_call node of
		// Dialogues, while the people use defaultDialog, which Data sets to their own name: the
		// ivan, olga and petr nodes.
		var phone = B.Saved<Npc>(Spot("phone", world, 6, 19, Act("call", new Player.Callphone(), State.IdleOrWalk, 0.5f)), "phone");
		phone.gameObject.AddComponent<SpyPhone>();
		phone.Data = Data("phone", 50, "male"); phone.DialogId = "phone_call";
		var agit = B.Saved<SaveLoadAgitMachine>(B.Node("agit_machine", world), "agit_machine");
		// The colliders handed over are the ones At added to the box's spot and the phone's spot.
		agit.Props = box; agit.PropsCollider = box.GetComponent<BoxCollider>();
		agit.Npc = phone; agit.NpcCollider = phone.GetComponent<BoxCollider>();
		Figure();
		B.Add<ParticleSystem>("particles", world).gameObject.AddComponent<UnscaledTimeParticle>();

		// The game's managers.
		var game = s_Game = B.Node("game").transform;
		var time = B.Saved<TimeManager>(B.Node("time", game), "time");
		// Active from the start and given by Ivan's data, with three conditions checked against
		// ivan, apt2 and the "wrench" item.
		var quest = new Quest { Header = "$quest_neighbours", Description = "$quest_neighbours_text", Giver = ivan.Data, active = true };
		quest.Conditions.AddRange(new QuestCondition[] { new TalkNpcCondition { Npc = ivan, Type = TalkNpcCondition.TalkType.BeginDialog },
			new SearchApartmentCondition { Apartment = apt2 }, new GetToInventoryObjectCondition { Item = "wrench" } });
		B.Saved<QuestManager>(B.Node("quests", game), "quests").m_Quests.Add(quest);
		var directives = B.Saved<Directives>(B.Node("directives", game), "directives").m_Directives;
		// Directive 1 (day 1) forbids vodka and directive 2 (day 2) the leaflet. These are items
		// Ivan sells and the dossier lists as his evidence.
		directives.Add(new Directive { number = 1, Day = 1, Text = "$directive_1", ForbiddenItems = new[] { "vodka" } });
		directives.Add(new Directive { number = 2, Day = 2, Text = "$directive_2", ForbiddenItems = new[] { "leaflet" } });
		var mail = B.Saved<MailboxController>(B.Node("mail", game), "mail").m_Letters;
		mail.Add(new MailboxController.Letter { Day = 1, Text = "$letter_1" }); mail.Add(new MailboxController.Letter { Day = 2, Text = "$letter_2" });
		B.Saved<NPCRespawnController>(B.Node("respawn", game), "respawn").ads.Add(new NpcAd { Npc = new[] { petr } });
		B.Saved<ReportChecker>(B.Node("reports", game), "reports").m_Apartments = new[] { apt1, apt2 };
		// The escort action sets BlockClicks itself. Among the actions Act builds, only the door's
		// unlock does.
		B.Add<Police>("police", game).PlayerEscortAction = new PlayerAction { Name = "escort", BlockClicks = true };
		var music = B.Add<MusicPlayer>("music", game);
		(music.m_Alarm = B.Add<AudioSource>("alarm", music.transform)).clip = new AudioClip { name = "alarm" };
		B.Add<GameCursors>("cursors", game); B.Add<DarkZoneRenderer>("dark_zones", game);

		// Evidence ties Ivan to the vodka and the leaflet.
		var gui = Gui(time, prefabs, apt1.roomers, new[] { apt1, apt2 }, new[] { new DossierItem { Npc = ivan, Item = vodka }, new DossierItem { Npc = ivan, Item = leaflet } });
		// s_RentLabel now holds apartment_2's button, so a click shows the rent window with apt2
		// passed as an object argument.
		Call(s_RentLabel, gui.m_RentWindow, "Show", apt2);

		// The player, its pointer on the HUD, and the camera.
		var body = At("player", null, 5, 10, false);
		body.AddComponent<NavMeshAgent>(); body.AddComponent<AudioSource>();
		Animated(body).AddComponent<AnimationProxy>();
		var player = B.Saved<Player>(body, "player");
		player.Avatar = new Sprite { name = "player_avatar" };
		player.Anchor = B.Node("anchor", body.transform).transform;
		// The pointer is created under the gui transform, not under the player's body.
		player.Pointer = B.Add<Animator>("pointer", gui.transform).transform;
		player.Mask = 1 << Clickable; player.BlockingMask = 1 << UI;
		// Found by the name Switch gave it in Gui, so renaming that toggle breaks this lookup.
		player.Pause = gui.transform.Find("pause_toggle").GetComponent<Toggle>();
		// Two clips named "male" and "female", the same strings the NPCs carry as AudioTag.
		player.TalkToNpcSound = Sound("talk", "male", "female");
		var cam = B.Node("camera");
		// The camera sits 10 units in front of the z = 0 plane, at the player's starting x and y.
		cam.transform.position = new Vector3(5, 10, -10); cam.tag = "MainCamera";
		cam.AddComponent<Camera>(); cam.AddComponent<VignetteAndChromaticAberration>(); cam.AddComponent<RTSCameraController>();
	}

	/// <summary>
	/// Each item asset gets its name, a Name of "$item_" plus that name, the price and an icon
	/// sprite of the same name. Only InventoryItem and its subclasses also get a description key.
	/// </summary>
	static T Item<T>(string name, int price) where T : InventoryItemBase
	{
		var item = B.Asset<T>(name);
		item.Name = "$item_" + name; item.Price = price; item.icon = new Sprite { name = name };
		if (item is InventoryItem described) described.Description = "$item_" + name + "_text";
		return item;
	}

	static ActionAudioSettings Sound(string name, params string[] clips)
	{
		var audio = B.Asset<ActionAudio>(name);
		// With no clip names the sound gets one clip named after itself, so Sound("door_open")
		// gives a single clip "door_open".
		audio.clips = System.Array.ConvertAll(clips.Length > 0 ? clips : new[] { name }, c => new AudioClip { name = c });
		return new ActionAudioSettings { Data = audio };
	}

	// A serializer sets private and readonly fields as it sets public ones.
	static void Set(object target, string field, object value)
	{
		// The field is looked up on the target's runtime type with public, non-public and instance
		// flags, so private fields such as NpcAd and m_ShopItem are reachable.
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	// An object at world x, y (z 0); with a box on the clickable layer unless box is false.
	static GameObject At(string name, Transform parent, float x, float y, bool box = true)
	{
		// The node is parented without keeping its world position, then placed by world position.
		// That is why x and y are world coordinates even under an apartment.
		var go = B.Node(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		// The default box is a unit cube, on the object's layer, which stays 0 unless the caller
		// changes it.
		if (box) B.Box(go, Vector3.one);
		return go;
	}

	static void Way(string name, Transform parent, float x, float y)
	{
		var go = At(name, parent, x, y, false);
		go.tag = "WayPoint"; go.AddComponent<WayPoint>();
	}

	static PlayerAction Act(string name, Player.PlayerActionCallback callback, State state, float duration, InventoryItemBase item = null)
	{
		// BlockClicks is true only when the callback is an UnlockDoor.
		return new PlayerAction { Name = name, Callback = callback, Action = state, Duration = duration, Item = item, BlockClicks = callback is Player.UnlockDoor };
	}

	// A clickable object with its actions and a waypoint on the corridor's side of it.
	static GameObject Spot(string name, Transform parent, float x, float y, params PlayerAction[] actions)
	{
		var go = At(name, parent, x, y);
		// The corridor is x < 11. A spot there gets its waypoint 1.2 to the right (cabinet at x 2
		// gives 3.2); a spot in an apartment gets it 1.2 to the left (wardrobe at x 20 gives
		// 18.8).
		Way("way_point", go.transform, x < 11 ? x + 1.2f : x - 1.2f, y);
		go.AddComponent<ActionsList>().Actions = actions;
		return go;
	}

	static SearchableProps Props(string name, Transform parent, float x, float y, params PlayerAction[] actions)
	{
		var go = Spot(name, parent, x, y, actions);
		// The name doubles as the save id and as the settings asset's name. The private m_ShopItem
		// gets a "$props_" key, for example "$props_cabinet".
		var props = B.Saved<SearchableProps>(go, name);
		props.m_Settings = B.Asset<PropsSettings>(name);
		Set(props.m_Settings, "m_ShopItem", new ShopItem { m_Name = "$props_" + name });
		// The outline starts disabled.
		go.AddComponent<OutlineSpriteRenderer>().enabled = false;
		return props;
	}

	// An apartment: its trigger box, the door on the corridor's side (x 11.5, at doorY), the dark zone and the label.
	static Apartment Flat(string name, float y, float doorY)
	{
		var go = At(name, s_World, 17, y, false);
		// Moved to layer 2, outside the player's Mask, which covers layer 0 only.
		go.tag = "Apartment"; go.layer = NoRaycast;
		// A trigger box 10 by 9 by 4 around (17, y).
		B.Box(go, new Vector3(10, 9, 4), true);
		var apartment = B.Saved<Apartment>(go, name);
		var zone = B.Add<DarkZoneGameplay>("dark_zone", go.transform);
		zone.m_Zone = B.Node("shade", zone.transform, false);
		B.Saved<SaveLoadGameObject>(zone.m_Zone, name + "_shade");
		// The door stands at x 11.5 on the apartment's corridor edge. Its unit box from At is
		// reshaped to 1 by 2 by 2.
		var go2 = At("door", go.transform, 11.5f, doorY);
		go2.tag = "Door"; go2.GetComponent<BoxCollider>().size = new Vector3(1, 2, 2);
		go2.AddComponent<AudioSource>(); go2.AddComponent<AudioSource>();
		// The outside waypoint at x 9.5 lies two units into the corridor from the door.
		Way("outside_way_point", go2.transform, 9.5f, doorY);
		var door = go2.AddComponent<Door>();
		door.CloseDelay = 1; door.OpenSound = Sound("door_open"); door.CloseSound = Sound("door_close"); door.DarkZone = zone;
		door.DoorMesh = B.Node("mesh", go2.transform).transform;
		door.PeepCone = B.Node("peep_cone", go2.transform, false);
		go2.AddComponent<ActionsList>().Actions = new[] { Act("unlock", new Player.UnlockDoor(), State.DoorOpen, 1),
			Act("knock", new Player.KnockKnockDoor(), State.KnockKnock, 1), Act("peep", new Player.PeepDoor(), State.SpyPeep, 0.5f) };
		// The label goes one unit from the centre, away from the door. A door below (1.5 < 4.5)
		// gives y + 1; a door above gives y - 1.
		var label = At("label", go.transform, 11.5f, y + (doorY < y ? 1 : -1));
		label.AddComponent<ApartmentLabel>(); B.Text("number", label.transform, name);
		s_RentLabel = B.Button("rent_button", label.transform, null, "$rent_apartment");
		return apartment;
	}

	// The animated child: Animator and Spine skeleton.
	static GameObject Animated(GameObject parent)
	{
		var go = B.Node("skeleton", parent.transform);
		go.AddComponent<Animator>(); go.AddComponent<SkeletonAnimation>();
		return go;
	}

	static NpcData Data(string name, int age, string voice)
	{
		var data = B.Asset<NpcData>(name);
		// For example, Data("ivan", 45, "male") gives Name "$ivan", RentDescription "$ivan_about",
		// AudioTag "male" and defaultDialog "ivan", the matching Yarn node's title.
		data.Name = "$" + name; data.Age = age; data.RentDescription = "$" + name + "_about";
		data.Photo = new Sprite { name = name }; data.AudioTag = voice; data.defaultDialog = name;
		return data;
	}

	// A walking NPC: tag NPC, a box to tap, waypoints on both sides, a thought bubble.
	static Npc Person(string name, Transform parent, float x, float y, int age, string voice, NpcJob job)
	{
		var go = At(name, parent, x, y);
		// The NPC's box is 1 by 2 by 1, taller than At's default cube.
		go.tag = "NPC"; go.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		go.AddComponent<NavMeshAgent>(); go.AddComponent<AudioSource>();
		Animated(go);
		// Waypoints 1.5 to either side, so ivan at x 20 gets 18.5 and 21.5.
		Way("way_point_left", go.transform, x - 1.5f, y); Way("way_point_right", go.transform, x + 1.5f, y);
		var npc = B.Saved<Npc>(go, name);
		npc.Data = Data(name, age, voice); npc.Job = job;
		// The thought bubble starts inactive.
		npc.m_Thought = B.Add<Image>("thought", go.transform, false);
		return npc;
	}

	/// <summary>
	/// Wraps the material as the renderer object of the region's page. That is how each attachment
	/// below points at the atlas material.
	/// </summary>
	static AtlasRegion Region(Material material) { return new AtlasRegion { page = new AtlasPage { rendererObject = material } }; }

	// A Spine figure whose slots (in setup and draw order alike) hold a region, a mesh and a skinned mesh attachment; the head gets an override material.
	static void Figure()
	{
		// Placed at (30, 2) with no box, so the figure has no collider.
		var go = At("spine_figure", s_World, 30, 2, false);
		var renderer = go.AddComponent<SkeletonRenderer>(); go.AddComponent<MeshRenderer>();
		var atlas = new Material { name = "atlas" };
		renderer.skeleton = new Skeleton();
		var draw = renderer.skeleton.drawOrder;
		draw.Add(new Slot { attachment = new RegionAttachment("head") { RendererObject = Region(atlas) } });
		draw.Add(new Slot { attachment = new MeshAttachment("coat") { RendererObject = Region(atlas) } });
		draw.Add(new Slot { attachment = new SkinnedMeshAttachment("cape") { RendererObject = Region(atlas) } });
		// slots receives the same Slot objects as drawOrder, in the same order.
		for (int i = 0; i < draw.Count; i++) renderer.skeleton.slots.Add(draw.Items[i]);
		var overrides = go.AddComponent<SpineOverrideAtlasMaterials>();
		// The override component's private fields are set through Set: the renderer, the original
		// atlas material, and one override giving the "head" attachment the head_glow material.
		Set(overrides, "_skeletonRenderer", renderer); Set(overrides, "_originalMaterial", atlas);
		Set(overrides, "_materialOverrides", new[] { new SpineOverrideAtlasMaterials.AttachmentMaterialOverrides { AttachmentName = "head", OverrideMaterial = new Material { name = "head_glow" } } });
	}
}

// A scene script on a prop that starts broken: on the first Update, after every Start made the broke icon, it breaks the prop the game's way.
public class BrokenAtStart : MonoBehaviour
{
	/// <summary>
	/// Destroy removes only this component, so DoBroke runs on a single Update while the GameObject
	/// and the prop stay.
	/// </summary>
	void Update() { GetComponent<SearchableProps>().DoBroke(); Destroy(this); }
}
