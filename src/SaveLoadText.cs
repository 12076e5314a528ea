/*
 * Saves and restores the text of the LocalizedText on the same object as one queue entry, keyed by
 * the object's UniqueId.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LocalizedText))]
[RequireComponent(typeof(UniqueId))]
public class SaveLoadText : MonoBehaviour, SaveLoadHandler
{
    void SaveLoadHandler.OnLoad(System.Collections.Generic.Queue<object> data)
    {
        // Reads back the single string that OnSave stored, taken from savableText.
        GetComponent<LocalizedText>().text = (string)data.Dequeue();
    }

    void SaveLoadHandler.OnSave(System.Collections.Generic.Queue<object> data)
    {
        data.Enqueue(GetComponent<LocalizedText>().savableText);
    }

    string SaveLoadHandler.HandlerID()
    {
        return this.gameObject.GetUID();
    }

    private void Awake()
    {
        this.Handle();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
