/*
 * On start, shows the new-profile window without a cancel option when there is no current profile;
 * otherwise UpdateMainMenuLayout shows the profile's name and offers Continue only when a profile
 * and at least one save exist.
 */
using UnityEngine;
using UnityEngine.UI;

// Its windows (profiles, new profile, rename, confirm delete) are its children.
public class MainMenuWindow : MonoBehaviour
{
	public Text m_ProfileName;
	public Button m_ContinueButton;
	public NewProfileWindow m_NewProfileWindow;

	void Start()
	{
		if (SaveLoadManager.GetProfileManager().GetCurrentProfile() == null)
			m_NewProfileWindow.ShowWithoutCancel();
		else
			UpdateMainMenuLayout();
	}

	public void UpdateMainMenuLayout()
	{
		ProfileManager.ProfileInfo profile = SaveLoadManager.GetProfileManager().GetCurrentProfile();

		m_ProfileName.text = profile != null ? profile.name : string.Empty;
		m_ContinueButton.gameObject.SetActive(profile != null && SaveLoadManager.GetSaves().Length > 0);
	}
}
