/*
 * Saves and restores whether its GameObject is active, as one bool, and registers in Awake. It
 * uses activeSelf, so the state of the parent objects is not recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UniqueId))]
public class SaveLoadGameObject : MonoBehaviour, SaveLoadHandler
{
    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
        this.gameObject.SetActive((bool)data.Dequeue());
    }

    void SaveLoadHandler.OnSave(Queue<object> data)
    {
        data.Enqueue(this.gameObject.activeSelf);
    }

    string SaveLoadHandler.HandlerID()
    {
        return SaveLoadManager.GetUID(this.gameObject);
    }

    void Awake()
    {
        SaveLoadManager.Handle(this);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
