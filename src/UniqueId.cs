/*
 * Holds a string UID, marked with UniqueIdentifierAttribute, that GetUID returns as a save
 * handler's key.
 */
using UnityEngine;

public class UniqueId : MonoBehaviour
{
    [UniqueIdentifier]
    public string UID;

	void Update()
    {

    }
}
