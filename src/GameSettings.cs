/*
 * A settings asset of tunable game values, which BalanceSingleton can look up: time scale, price
 * factors, limits, the calendar start and the daily start and end hours.
 */
using UnityEngine.UI;

public class GameSettings : BalanceObject
{
	// Game seconds per real second.
	public float timeKoefficient = 60f;
	public int PriceCoef = 2;
	public int ForbiddenPriceCoef = 3;
	public int StealLimit = 9;
	public int HealthCost = 50;

	public int m_StartYear = 1984;
	public int m_StartMonth = 3;
	public int m_StartDay = 1;
	public int m_DayStartHour = 8;
	public int m_DayEndHour = 22;

	public int CURRENT_MODE = 0;

	public Image m_BrokeIcon;
	public NPCAction m_RepairedAction;
}
