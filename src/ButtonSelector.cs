/*
 * Forwards a click on the attached UI button to the enclosing ProfilesWindow, as a selection of
 * the profile number held by the enclosing ProfileListElement.
 */
using UnityEngine;

public class ButtonSelector : MonoBehaviour {

	public ButtonSelector()
	{
	}
	
	public void Start()
	{
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Click());
	}
	
	public void Click()
	{
		int profileNumber = gameObject.GetComponentInParent<ProfileListElement>().ProfileNumber;
		gameObject.GetComponentInParent<ProfilesWindow>().ItemSelected(profileNumber);
	}
}
