/*
 * Serializable shop entry holding only a name.
 */
using System;

[Serializable]
public class ShopItem
{
	public string m_Name;
}
