/*
 * Balance record that ties a searchable prop to its shop item.
 */
using UnityEngine;

public class PropsSettings : BalanceObject
{
    public readonly ShopItem m_ShopItem;
}
