/*
 * Singleton front for the main screen's windows: it forwards opening and closing to the shop,
 * rent, props and worktable windows, wires the new-report button on Start, and turns off time
 * acceleration together with its toggle.
 */
using UnityEngine;
using UnityEngine.UI;

// The main screen's windows. Its ToggleGroup groups the inventory and shop rows' toggles.
public class SceneGui : BehaviourSingleton<SceneGui>
{
	public NpcShopWindow m_ShopWindow;
	public RentWindow m_RentWindow;
	public PropsInventoryWindow m_PropsWindow;
	public GameObject m_Worktable;
	public Button m_NewReportButton;
	public GameObject m_RaportPrefab;
	public Toggle m_AccelerationToggle;

	void Start()
	{
		// The report window opens under the button's parent and is built from m_RaportPrefab.
		m_NewReportButton.onClick.AddListener(() => RaportWindow.Show(m_NewReportButton.transform.parent, m_RaportPrefab));
	}

	public void ShowPropsInventoty(SearchableProps props)
	{
		m_PropsWindow.Show(props);
	}

	public void ClosePropsInventory()
	{
		m_PropsWindow.Close();
	}

	public void ShowWorktable()
	{
		m_Worktable.SetActive(true);
	}

	public void AccelerationOff()
	{
		TimeManager.instance.SpeedUp(false);
		m_AccelerationToggle.isOn = false;
	}

	public void DisableInventoryToggles()
	{
		GetComponent<ToggleGroup>().SetAllTogglesOff();
	}
}
