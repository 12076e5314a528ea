using UnityEngine;
using UnityEngine.UI;

public class Funds : BehaviourSingleton<Funds>
{
	public Text m_MoneyText;
	public int money;
	public int statePoints;

	void Start()
	{
		AddMoney(0);
	}

	public void AddNpcSaleMoney(int value)
	{
		AddMoney(value);
	}

	public void AddBlackmailMoney(int value)
	{
		AddMoney(value);
	}

	public void AddDialogueMoney(int value)
	{
		AddMoney(value);
	}

	public void FightPenalty(int value)
	{
		AddMoney(-value);
	}

	public void AddDialogueSP(int value)
	{
		statePoints += value;
	}

	void AddMoney(int value)
	{
		money += value;
		m_MoneyText.text = money.ToString();
	}
}
