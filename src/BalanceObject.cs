/*
 * A base type for settings assets that BalanceSingleton looks up by type.
 */
using UnityEngine;

public class BalanceObject : ScriptableObject
{
}
