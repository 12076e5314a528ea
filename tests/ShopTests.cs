using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Harness
{
	const string Row = "gui/shop/list/row#";

	// Ivan's dialogue (+50 money) runs <<shop>>; the dialogue then ends.
	static Npc OpenShop()
	{
		Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1", "tap 20 7", "wait 12");
		for (int i = 0; i < 4; i++) Run("click gui/dialogue/panel/continue");
		return Get<Npc>("world/apartment_1/ivan");
	}

	static string Text(string path) => Get<Text>(path).text;

	// The shop command opens the NPC's shop; buying moves a unit to the player for its price.
	[Fact]
	public void DialogueOpensShopAndBuyingSells()
	{
		var ivan = OpenShop();
		Assert.True(Get<Toggle>("gui/inventory_toggle").isOn);
		Assert.Equal("$ivan", Text("gui/shop/title"));
		Assert.Equal("", Run("click " + Row + "2/buy"));
		Assert.Equal(140, Funds.instance.money);
		Assert.Equal(1, Player.instance.inventory.Find("cigarettes").count);
		Assert.Equal(4, ivan.SaleItems.Find("cigarettes").count);
	}

	// Rows: price = Price x PriceCoef (x ForbiddenPriceCoef: directive 1 forbids vodka), icon, count badge only above 1.
	[Fact]
	public void RowsShowPriceIconAndCountBadge()
	{
		OpenShop();
		Assert.Null(Host.Find(Row + "4"));
		string[] names = { "vodka", "cigarettes", "leaflet" }, prices = { "60", "10", "6" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal("$item_" + names[i], Text(Row + (i + 1) + "/name"));
			Assert.Equal(prices[i], Text(Row + (i + 1) + "/price"));
			Assert.Equal(names[i], Get<Image>(Row + (i + 1) + "/icon").sprite.name);
			Assert.Equal(i < 2, Find(Row + (i + 1) + "/count_badge").activeSelf);
		}
	}

	// Hover previews only while nothing is selected; selecting the selected row again clears it back to the preview.
	[Fact]
	public void HoverPreviewsAndReselectClears()
	{
		OpenShop();
		var shop = Get<NpcShopWindow>("gui/shop");
		Run("enter " + Row + "3");
		Assert.Equal("$item_leaflet_text", shop.m_Descr.text);
		Run("exit " + Row + "3");
		Assert.Equal("", shop.m_NameText.text);
		Run("click " + Row + "2", "enter " + Row + "3", "exit " + Row + "3");
		Assert.True(shop.HasSelectedItem);
		Assert.Equal("$item_cigarettes_text", shop.m_Descr.text);
		Run("click " + Row + "2");
		Assert.False(shop.HasSelectedItem);
		Assert.False(Get<Toggle>(Row + "2").isOn);
		Assert.Equal("$item_cigarettes", shop.m_NameText.text);
		Run("enter " + Row + "3");
		Assert.Equal("$item_leaflet", shop.m_NameText.text);
	}

	// The count goes down (badge gone at 1), the last unit leaves the list; too little money: "$574", nothing changes.
	[Fact]
	public void LastUnitLeavesAndTooLittleMoneyRefuses()
	{
		var ivan = OpenShop();
		Run("click " + Row + "3/buy");
		Assert.Null(ivan.SaleItems.Find("leaflet"));
		Assert.Null(Host.Find(Row + "3"));
		Run("click " + Row + "1/buy", "click " + Row + "1/buy");
		Assert.False(Find(Row + "1/count_badge").activeSelf);
		Run("click " + Row + "1/buy");
		Assert.Equal("$574", Text("gui/message_box/text"));
		Assert.Equal(24, Funds.instance.money);
		Assert.Equal(1, ivan.SaleItems.Find("vodka").count);
		Assert.Equal(2, Player.instance.inventory.Find("vodka").count);
	}

	// The NPC stays paused while the shop is open; closing resumes it, turns the inventory off and hides prices.
	[Fact]
	public void ClosingResumesNpcAndHidesPrices()
	{
		var ivan = OpenShop();
		Run("click " + Row + "2/buy", "wait 1");
		Assert.True(ivan.IsPaused());
		var price = Find("gui/inventory/panel/list/cigarettes/price");
		Assert.True(price.activeSelf);
		Run("click gui/shop/close");
		Assert.False(ivan.IsPaused());
		Assert.False(Get<Toggle>("gui/inventory_toggle").isOn);
		Assert.False(price.activeSelf);
	}
}
