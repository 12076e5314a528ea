/*
 * One ad entry in the rent list. The serialized NpcAd object is a template: Init clones it under
 * the same parent for the ad's NPC, fills the clone with NpcRentInfoView, and hides the template.
 */
using UnityEngine;

public class RentWindowItem : MonoBehaviour
{
	public NpcAd Ad { get; private set; }

	[SerializeField]
	private GameObject NpcAd;

	public void Init(NpcAd ad)
	{
		Ad = ad;
		Misc.Modify(ad.Npc, npc => {
			var item = Instantiate(this.NpcAd);
			// The clone joins the template's parent without keeping world position, so layout
			// places it beside the template.
			item.transform.SetParent(this.NpcAd.transform.parent, false);
			var ri = item.GetComponent<NpcRentInfoView>();
			ri.Init(npc);
			item.SetActive(true);
		});

		NpcAd.SetActive(false);
	}
}
