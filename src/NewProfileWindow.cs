/*
 * Dialog that creates a profile from the typed name. It has two entry modes: Show is cancellable,
 * resets the name and joins the closeable stack, while ShowWithoutCancel does neither. A
 * successful create refreshes the main menu and any profiles list.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewProfileWindow : MonoBehaviour {
	
	public GameObject CancelButton;
	public GameObject ProfileNameField;
	public GameObject alreadyExistWindow;
	public string DefaultName = "Player";
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// The cancel button is hidden and the window is not pushed on the closeable stack. The field
	/// keeps whatever text it already holds.
	/// </summary>
	public void ShowWithoutCancel()
	{
		gameObject.SetActive(true);
		CancelButton.SetActive(false);
		var CreateField = ProfileNameField.GetComponent<InputField>();
		CreateField.Select();
		CreateField.ActivateInputField();
	}
	
	public void Show()
	{
		
		gameObject.SetActive(true);
		CancelButton.SetActive(true);
		var CreateField = ProfileNameField.GetComponent<InputField>();
		CreateField.text = DefaultName;
		CreateField.Select();
		CreateField.ActivateInputField();
		GetComponent<CloseableWindow>().AddToStack();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
		// The cancel button's state tells which Show variant opened the window, so only the
		// cancellable mode is popped from the stack.
		if (CancelButton.activeSelf)
			GetComponent<CloseableWindow>().RemoveFromStack();
	}
	
	public void CreateProfile()
	{
		var CreateField = ProfileNameField.GetComponent<InputField>();
		
		// An empty name is ignored, and the window stays open.
		if (CreateField.text != string.Empty)
		{
			// A false result from the profile manager is treated as a name clash. The clash notice
			// is shown and the window stays open.
			if (SaveLoadManager.GetProfileManager().CreateProfile(CreateField.text) == false)
			{
				alreadyExistWindow.SetActive(true);
				
			}
			else
			{
				gameObject.SetActive(false);
				// The parent must carry a MainMenuWindow. The profiles list is optional and is
				// only reloaded if found.
				var MMWindow = transform.parent.GetComponent<MainMenuWindow>();
				MMWindow.UpdateMainMenuLayout();
				
				ProfilesWindow window = transform.parent.gameObject.GetComponentInChildren<ProfilesWindow>();
				if (window)
					window.Reload();
			}
		}
		else
		{
		}
	}
}
