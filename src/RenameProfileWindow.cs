/*
 * Dialog that renames one profile. ProfilesWindow opens it with a profile index, and a valid
 * unique name is saved through the profile manager. The main menu and profiles list are then
 * refreshed.
 */
using UnityEngine;

public class RenameProfileWindow : MonoBehaviour {

	public GameObject ProfileNameField;
	public GameObject ProfilesWindow;
	
	public GameObject alreadyExistWindow;

	private int profileForRename;

	private void Start()
	{
	}
	
	private void Update()
	{
	}

	public void Show(int profileNumber)
	{
		// The index must be valid for the current profile list, or the lookup below fails.
		profileForRename = profileNumber;
		gameObject.SetActive(true);

		ProfileManager ProfManager = SaveLoadManager.GetProfileManager();

		ProfileManager.ProfileInfo pInfo = ProfManager.GetProfiles()[profileNumber];
		// The field object gets the current name both as a Text and as the InputField contents.
		ProfileNameField.GetComponent<UnityEngine.UI.Text>().text = pInfo.name;

		var rename = ProfileNameField.GetComponent<UnityEngine.UI.InputField>();
		rename.text = pInfo.name;
		rename.Select();
		rename.ActivateInputField();

		GetComponent<CloseableWindow>().AddToStack();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
		GetComponent<CloseableWindow>().RemoveFromStack();
	}

	public void RenameProfile()
	{
		var RenameField = ProfileNameField.GetComponent<UnityEngine.UI.InputField>();
		var ProfManager = SaveLoadManager.GetProfileManager();

		// An empty name is ignored, and the window stays open.
		if (RenameField.text != string.Empty)
		{
			// Every profile is checked, including the one being renamed, so keeping the same name
			// also shows the clash notice.
			foreach (var profile in ProfManager.GetProfiles())
			{
				if (profile.name == RenameField.text)
				{
					alreadyExistWindow.SetActive(true);
					return;	
				}
			}

			ProfManager.RenameProfile(profileForRename, RenameField.text);

			// The MainMenuWindow is searched from this object upward through its parents.
			MainMenuWindow MMWindow = GetComponentInParent<MainMenuWindow>();
			MMWindow.UpdateMainMenuLayout();

			// The ProfilesWindow component is taken from the referenced object and rebuilt so the
			// new name shows.
			ProfilesWindow.GetComponent<ProfilesWindow>().Reload();
			Close();
		}

	}
}
