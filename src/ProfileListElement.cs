/*
 * One profile entry in the profiles list. It wires the optional child delete and rename buttons to
 * ProfilesWindow, using the index that ProfilesWindow.Reload assigns.
 */
using UnityEngine;

public class ProfileListElement : MonoBehaviour {

	public int ProfileNumber;

	private void Start()
	{
		// Transform.Find looks up these children by name. A missing button is skipped.
		var del = transform.Find("delete_button");
		
		if (del){
			del.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => DeleteProfile());
		}
		
		var ren = transform.Find("rename_button");
		
		if (ren){
			ren.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => RenameProfile());
		}
	}
	
	private void DeleteProfile()
	{
		gameObject.GetComponentInParent<ProfilesWindow>().DeleteProfile(ProfileNumber);
	}
	
	private void RenameProfile()
	{
		gameObject.GetComponentInParent<ProfilesWindow>().RenameProfile(ProfileNumber);
	}
}
