/*
 * Asks the player to confirm a profile deletion. Confirming calls back into the sibling
 * ProfilesWindow, which already stored the chosen index, then closes and leaves the closeable
 * window stack.
 */
using UnityEngine;

public class ConfirmDeleteWindow : MonoBehaviour {

	public ConfirmDeleteWindow()
	{
	}

	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		GetComponent<CloseableWindow>().AddToStack();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
		GetComponent<CloseableWindow>().RemoveFromStack();
	}
	
	public void DeleteProfile()
	{
		// The search starts at the parent, so the profiles window must share this dialog's parent.
		// If none is found, the dialog only closes.
		ProfilesWindow window = transform.parent.gameObject.GetComponentInChildren<ProfilesWindow>();
		
		if (window)
			window.RealDeletionOfProfile();
		
		Close();
	}
}
