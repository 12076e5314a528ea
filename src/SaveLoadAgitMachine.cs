/*
 * Saves and restores the enabled flags of the searchable-props and Npc components and their two
 * colliders as four bools in the shared queue. The handler ID comes from the object's UniqueId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UniqueId))]
public class SaveLoadAgitMachine : MonoBehaviour, SaveLoadHandler
{
    public SearchableProps Props;
    public BoxCollider PropsCollider;

    public Npc Npc;
    public BoxCollider NpcCollider;

    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
        // The queue is positional, so these four reads must stay in the same order as the writes
        // in OnSave.
        Props.enabled = (bool)data.Dequeue();
        PropsCollider.enabled = (bool)data.Dequeue();
        Npc.enabled = (bool)data.Dequeue();
        NpcCollider.enabled = (bool)data.Dequeue();
    }

    void SaveLoadHandler.OnSave(Queue<object> data)
    {
        data.Enqueue(Props.enabled);
        data.Enqueue(PropsCollider.enabled);
        data.Enqueue(Npc.enabled);
        data.Enqueue(NpcCollider.enabled);
    }

    string SaveLoadHandler.HandlerID()
    {
        return SaveLoadManager.GetUID(this.gameObject);
    }
}
