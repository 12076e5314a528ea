// The main_menu scene: SaveLoadController (kept across scenes) and the menu with its profile windows.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using B = Build;

public static class MainMenuScene
{
	public static void Build()
	{
		// Created first: its Start reads the profiles before MainMenuWindow's Start asks for the current one.
		var slc = B.Add<SaveLoadController>("SaveLoadController");
		var load = B.Add<LoadingScreen>("LoadScreen", slc.transform, false);
		load.m_Progress = B.Text("progress", load.transform);
		slc.LoadScreen = load;
		slc.AutoSave = B.Node("AutoSave", slc.transform);
		B.Add<Animator>("icon", slc.AutoSave.transform);
		B.Add<Animator>("label", slc.AutoSave.transform);
		slc.MusicMixer = new AudioMixer { name = "music" };
		slc.SoundMixer = new AudioMixer { name = "sound" };
		slc.EnvironmentMixer = new AudioMixer { name = "environment" };
		B.Add<PurchaseManager>("PurchaseManager");
		B.Add<Localization>("Localization");

		var menu = B.Add<MainMenuWindow>("menu");
		var m = menu.transform;
		menu.m_ProfileName = B.Text("profile_name", m);
		B.Button("new_game", m, () => SaveLoadController.instance.NewGame());
		menu.m_ContinueButton = B.Button("continue", m, () => SaveLoadController.instance.LoadAutoSave());
		menu.m_ContinueButton.gameObject.SetActive(false); // UpdateMainMenuLayout shows it when the profile has saves

		var profiles = B.Window<ProfilesWindow>("ProfilesWindow", m);
		var newProfile = B.Window<NewProfileWindow>("NewProfileWindow", m);
		var rename = B.Window<RenameProfileWindow>("RenameProfileWindow", m);
		var confirm = B.Window<ConfirmDeleteWindow>("ConfirmDeleteWindow", m);
		menu.m_NewProfileWindow = newProfile;
		B.Button("profiles", m, profiles.Show);
		B.Button("new_profile", m, newProfile.Show);

		// A row: the select button (its Text shows the name) with the delete and rename buttons inside.
		profiles.List = B.List("List", profiles.transform, row =>
		{
			row.AddComponent<ProfileListElement>();
			row.AddComponent<Button>();
			row.AddComponent<ButtonSelector>();
			B.Text("name", row.transform);
			B.Add<Button>("delete_button", row.transform);
			B.Add<Button>("rename_button", row.transform);
		});
		profiles.AddNewProfileButton = B.Button("add", profiles.transform, newProfile.Show);
		B.Button("close", profiles.transform, profiles.Close);
		profiles.ConfirmationWindow = confirm;
		profiles.RenameWindow = rename.gameObject;

		newProfile.ProfileNameField = B.Input("ProfileNameField", newProfile.transform).gameObject;
		B.Button("OK", newProfile.transform, newProfile.CreateProfile);
		newProfile.CancelButton = B.Button("cancel", newProfile.transform, newProfile.Close).gameObject;
		newProfile.alreadyExistWindow = AlreadyExists(newProfile.transform);

		rename.ProfileNameField = B.Input("ProfileNameField", rename.transform).gameObject;
		rename.ProfilesWindow = profiles.gameObject;
		B.Button("OK", rename.transform, rename.RenameProfile);
		B.Button("cancel", rename.transform, rename.Close);
		rename.alreadyExistWindow = AlreadyExists(rename.transform);

		B.Button("yes", confirm.transform, confirm.DeleteProfile);
		B.Button("no", confirm.transform, confirm.Close);
	}

	// The "name already exists" message: hidden until shown, its OK hides it.
	static GameObject AlreadyExists(Transform parent)
	{
		var w = B.Node("already_exists", parent, false);
		B.Text("message", w.transform, "already_exists");
		B.Button("OK", w.transform, () => w.SetActive(false));
		return w;
	}
}
