using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RentTests : Harness
{
	const string Ad = "gui/rent/ads/ad#";

	static void Start(params string[] more) => Run([.. new[] { "click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1" }, .. more]);

	// The empty apartment's label opens the ads; Rent moves the ad's NPCs in and closes the window.
	[Fact]
	public void RentingMovesTheAdsNpcsIn()
	{
		Start("click world/apartment_2/label/rent_button");
		var ad = NPCRespawnController.instance.ads[0];
		Assert.Equal("$petr", Get<Text>(Ad + "1/npc(Clone)/name").text);
		Assert.Equal("", Run("click gui/rent/rent_button"));
		var flat = Get<Apartment>("world/apartment_2");
		var petr = Get<Npc>("world/petr");
		Assert.True(ad.rented && flat.rented);
		Assert.Empty(NPCRespawnController.instance.ads);
		Assert.Equal(new[] { petr }, flat.roomers);
		Assert.Equal(flat, petr.apartment);
		Assert.Equal(1, Get<Door>("world/apartment_2/door").Settlers);
		Assert.False(Find("gui/rent").activeSelf);
	}

	// Ads are rebuilt on opening, a view per NPC; the arrows move the current ad; Rent takes the current one.
	[Fact]
	public void ArrowsPickTheAdToRent()
	{
		Start();
		var ads = NPCRespawnController.instance.ads;
		ads.Add(new NpcAd { Npc = new[] { Get<Npc>("world/apartment_1/olga") } });
		Run("click world/apartment_2/label/rent_button", "click gui/rent/next", "click gui/rent/next");
		Assert.False(Find(Ad + "1").activeSelf);
		const string olga = Ad + "2/npc(Clone)/";
		Assert.Equal("$301. $281 38", Get<Text>(olga + "job").text);
		Assert.Equal("$olga_about", Get<Text>(olga + "about").text);
		Assert.Equal("olga", Get<Image>(olga + "photo").sprite.name);
		Run("click gui/rent/prev", "click gui/rent/prev");
		Assert.True(Find(Ad + "1").activeSelf);
		Run("click gui/rent/next", "click gui/rent/rent_button", "click world/apartment_2/label/rent_button");
		Assert.Equal("$petr", Get<Text>(Ad + "1/npc(Clone)/name").text);
		Assert.Null(Host.Find(Ad + "2"));
		Assert.False(Find("gui/rent/empty_message").activeSelf);
	}

	// No ads: the empty message shows and Rent is disabled, its text in the disabled colour.
	[Fact]
	public void NoAdsShowsEmptyMessageAndDisablesRent()
	{
		Start();
		NPCRespawnController.instance.ads.Clear();
		Run("click world/apartment_2/label/rent_button", "click gui/rent/rent_button");
		var rent = Get<RentWindow>("gui/rent");
		Assert.True(rent.EmptyMessage.activeSelf && rent.gameObject.activeSelf);
		Assert.False(rent.RentButton.interactable);
		Assert.Equal(rent.DisabledTextColor, Get<Text>("gui/rent/rent_button/label").color);
		Assert.Null(Host.Find(Ad + "1"));
	}
}
