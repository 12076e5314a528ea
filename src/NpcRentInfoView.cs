/*
 * Fills a rent ad card with an NPC's name, localized job and age, rent description and photo.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcRentInfoView : MonoBehaviour
{
	public Text Name;
	public Text Job;
	public Text About;
	public Image Photo;

	public void Init(Npc npc)
	{
		Name.text = npc.GetName();
		// The job line is the localized job, a localized string with id 281, then the age.
		Job.text = string.Format("{0}. {1} {2}", LC.T(npc.Job.SreId), LC.T(281), npc.Data.Age);
		About.text = LC.T(npc.Data.RentDescription);
		Photo.sprite = npc.Data.Photo;
	}
}
