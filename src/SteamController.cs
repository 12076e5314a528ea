/*
 * An empty FullInspector BaseBehavior subclass that declares no members.
 */
using UnityEngine;
using Steamworks;
using FullInspector;

public class SteamController : BaseBehavior
{
    
}
