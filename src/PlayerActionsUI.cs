using UnityEngine;
using UnityEngine.UI;

// The action menu: one row per action, a Button named after the action with a Text label.
public class PlayerActionsUI : BehaviourSingleton<PlayerActionsUI>
{
	public ListView m_Actions;

	public void Show(PlayerAction[] actions, RaycastHit hit, Player player)
	{
		gameObject.SetActive(true);
		m_Actions.Clear();
		foreach (PlayerAction action in actions)
		{
			GameObject row = m_Actions.CreateItem();
			row.name = action.Name;
			row.GetComponentInChildren<Text>().text = LC.T(action.Name);
			row.GetComponent<Button>().onClick.AddListener(() =>
			{
				Hide();
				action.Callback.TryRun(player, hit.transform, action);
			});
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
