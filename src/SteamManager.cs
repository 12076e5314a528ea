/*
 * An empty MonoBehaviour subclass that declares no members.
 */
using UnityEngine;
using Steamworks;

class SteamManager : MonoBehaviour
{
   
}
