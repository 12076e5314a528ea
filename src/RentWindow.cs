/*
 * Lets the player rent out an apartment to an NPC from an ad. Show stores the apartment. OnEnable
 * rebuilds the ad list from NPCRespawnController each time the window opens. Renting removes the
 * chosen ad, marks it rented, rents the apartment to its NPC and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RentWindow : MonoBehaviour
{
	public ValuesList			Ads;
	public Button				RentButton;
	public Color				NormalTextColor;
	public Color				DisabledTextColor;
	public GameObject			EmptyMessage;

	private Apartment m_Apartment;

	public void Show(Apartment apartment)
	{
		m_Apartment = apartment;
		gameObject.SetActive(true);
		GetComponent<CloseableWindow>().AddToStack();
	}

	public void Close()
	{
		gameObject.SetActive(false);
		GetComponent<CloseableWindow>().RemoveFromStack();
	}

	public void OnRentButtonPressed()
	{
		// With no ads, pressing does nothing except refresh the button state.
		if (Ads.valuesCount > 0)
		{
			var ad = Ads.currentObject.GetComponent<RentWindowItem>().Ad;
			// The ad is removed from the controller's list and flagged as rented, so it is not
			// offered again.
			BehaviourSingleton<NPCRespawnController>.instance.RemFromList(ad);
			ad.rented = true;
			m_Apartment.Rent(ad.Npc);
			Close();
		}
		UpdateRentButton();
	}

	private void UpdateRentButton()
	{
		bool enabled = Ads.valuesCount > 0;
		RentButton.interactable = enabled;
		// The button text color follows the enabled state, since the label is a separate child
		// Text.
		RentButton.GetComponentInChildren<Text>(true).color = enabled ? NormalTextColor : DisabledTextColor;
	}

	private void OnEnable()
	{
		// The list is cleared first so reopening the window does not duplicate entries.
		Ads.ClearValues();
		foreach (var ad in BehaviourSingleton<NPCRespawnController>.instance.ads)
		{
			var view = Ads.AddPrefabElement().GetComponent<RentWindowItem>();
			view.Init(ad);
		}
		// The empty message shows only when there are no ads.
		EmptyMessage.SetActive(Ads.valuesCount == 0);
		UpdateRentButton();
	}

}
