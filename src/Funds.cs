/*
 * Holds money and state points, saves and loads both, and shows the money on m_MoneyText. Every
 * money change goes through AddMoney, which also refreshes the text, so AddMoney(0) in Start and
 * after loading only redraws it. FightPenalty subtracts with no lower bound, and state points are
 * not shown anywhere.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Funds : BehaviourSingleton<Funds>, SaveLoadHandler
{
	public Text m_MoneyText;
	public int money;
	public int statePoints;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(money);
		data.Enqueue(statePoints);
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		money = (int)data.Dequeue();
		statePoints = (int)data.Dequeue();
		AddMoney(0);
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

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
