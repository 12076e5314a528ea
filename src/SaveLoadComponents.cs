/*
 * Saves the enabled flags of sibling components whose type names appear in ComponentsNames, as one
 * Dictionary from type name to bool. On load it writes each stored flag to every component of that
 * type. Reflection reads and writes "enabled", so any component type exposing that property works.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

[RequireComponent(typeof(SaveLoadHandler))]
public class SaveLoadComponents : MonoBehaviour
{
    public string[] ComponentsNames;

    public void OnSave(Queue<object> data)
    {
        Dictionary<string, bool> dict = GetComponents<Component>()
            .Where(c => 
            (c.GetType().GetProperty("enabled") != null) && ComponentsNames.Contains(c.GetType().Name)
            )
            // One entry per type name (OnLoad gives it to every component of that type): the first one's.
            .GroupBy(c => c.GetType().Name, (name, same) => same.First())
            .ToDictionary(c => c.GetType().Name, c => (bool)c.GetType().GetProperty("enabled").GetValue(c, new object[0]));

        data.Enqueue(dict);
    }

    public void OnLoad(Queue<object> data)
    {
        // The dictionary keys decide what is restored; ComponentsNames is not consulted on load.
        Dictionary<string, bool> dict = (Dictionary<string, bool>)data.Dequeue();

        IEnumerable<Component> list = from c in GetComponents<Component>()
                                      where c.GetType().GetProperty("enabled") != null
                                      select c;

        // Saved type names that no longer match a component are ignored, and components whose type
        // is not a key are left untouched.
        IEnumerable<Component> query = from key in dict.Keys
                                       join inner in list on key equals inner.GetType().Name
                                       select inner;
        Misc.Modify(query, c => c.GetType().GetProperty("enabled").SetValue(c, dict[c.GetType().Name], new object[0]));
    }
}
