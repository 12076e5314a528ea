/*
 * Lists the saved profiles and handles selecting, renaming and deleting them. Reload rebuilds the
 * list from the profile manager and numbers each row by its index. Deletion has two steps:
 * DeleteProfile stores the index and opens ConfirmDeleteWindow, which then calls
 * RealDeletionOfProfile. Selection passes the index to the manager and refreshes the main menu on
 * the parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProfilesWindow : MonoBehaviour
{

	public ListView List;
	private List<ProfileManager.ProfileInfo> currentProfiles;
	private int currentSelected;

	public ConfirmDeleteWindow ConfirmationWindow;
	public Button AddNewProfileButton;
	public GameObject RenameWindow;
	private int candadateForDeletion;

	public void Show()
	{
		gameObject.SetActive(true);
		GetComponent<CloseableWindow>().AddToStack();
		Reload();
	}

	public void Close()
	{
		gameObject.SetActive(false);
		GetComponent<CloseableWindow>().RemoveFromStack();
	}

	public void Reload()
	{
		List.Clear();
		// The profile info is re-read before listing, so the rows match the manager's current
		// state.
		var ProfManager = SaveLoadManager.GetProfileManager();                                 
		ProfManager.ReadProfileInfo();
		currentProfiles = ProfManager.GetProfiles();

		int profileNumber = 0;
		foreach (var profile in currentProfiles)
		{
			GameObject go = List.CreateItem();
			go.SetActive(true);
			go.GetComponent<ProfileListElement>().ProfileNumber = profileNumber; 

			// Every Text under the row, inactive ones included, gets the profile name.
			var texts = go.GetComponentsInChildren<UnityEngine.UI.Text>(true);
			foreach (var text in texts)
				text.text = profile.name;

			profileNumber++;
		}

		// At exactly 15 profiles the add button is hidden. Any other count shows it.
		if (currentProfiles.Count == 15)
			AddNewProfileButton.gameObject.SetActive(false);
		else
			AddNewProfileButton.gameObject.SetActive(true);

		// The selection resets to -1 after each rebuild. Only ItemSelected or a deletion sets a
		// real index before SelectProfile.
		currentSelected = -1;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
	
	public void SelectProfile()
	{
		var ProfManager = SaveLoadManager.GetProfileManager();
		// This passes whatever index is held, including -1 if nothing was chosen since the last
		// Reload.
		ProfManager.SetCurrentProfile(currentSelected);

		MainMenuWindow MMWindow = transform.parent.GetComponent<MainMenuWindow>();
		MMWindow.UpdateMainMenuLayout();
	}

	//Shows Rename window
	public void RenameProfile(int number)
	{
		RenameWindow.GetComponent<RenameProfileWindow>().Show(number);	
	}

	/// <summary>
	/// The current selection is shifted down before deletion and selected after it, so that it keeps
	/// pointing at the same profile after indices above the deleted one move down. For example,
	/// current 3, deleting 1: select 2.
	/// </summary>
	public void RealDeletionOfProfile()
	{
		var ProfManager = SaveLoadManager.GetProfileManager();
		currentProfiles = ProfManager.GetProfiles();
		currentSelected = ProfManager.GetCurrentProfileNumber();

		if (currentSelected >= candadateForDeletion)
		{
			currentSelected--;
			// The clamp keeps the index at 0 or above. For example, current 0 with deletion of 0
			// gives -1, which clamps to 0. The upper bound is the count before deletion.
			currentSelected = Mathf.Clamp(currentSelected, 0, currentProfiles.Count);
		}

		ProfManager.DeleteProfile(candadateForDeletion);

		// The selection goes to the manager after the deletion, so it uses the shifted indices.
		// Reload then rebuilds the rows and resets the local selection.
		SelectProfile();

		Reload();
	}

	//Shows confirm delete window
	public void DeleteProfile(int number)
	{
		var ProfManager = SaveLoadManager.GetProfileManager();
		// The last remaining profile cannot be deleted, and no confirmation is shown.
		if (ProfManager.GetProfiles().Count == 1)
			return;

		candadateForDeletion = number;
		ConfirmationWindow.Show();
	}

	/// <summary>
	/// Called by ButtonSelector on a row click. It selects that profile and closes the list.
	/// </summary>
	public void ItemSelected(int index)
	{
		currentSelected = index;
		SelectProfile();
		Close();
	}
}
