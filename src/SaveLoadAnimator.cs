/*
 * Stores every Animator parameter in the shared queue as a count followed by name/value pairs, and
 * restores them by name. It registers with SaveLoadManager in Awake so that it takes part in
 * saving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(UniqueId))]
public class SaveLoadAnimator : MonoBehaviour, SaveLoadHandler
{
    void SaveLoadHandler.OnSave(Queue<object> data)
    {
        // Save all params

        Animator animator = GetComponent<Animator>();

        // The count comes first so OnLoad knows how many pairs to read; each value is boxed as a
        // float, int or bool.
        data.Enqueue(animator.parameterCount);

        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            data.Enqueue(parameter.name);

            if (parameter.type == AnimatorControllerParameterType.Float)
            {
                data.Enqueue(animator.GetFloat(parameter.name));
            }
            else if (parameter.type == AnimatorControllerParameterType.Int)
            {
                data.Enqueue(animator.GetInteger(parameter.name));
            }
            else
            {
                // Bool, and Trigger: OnLoad reads a value for every parameter, so a trigger writes
                // its state too (OnLoad does not set triggers).
                data.Enqueue(animator.GetBool(parameter.name));
            }
        }
    }

    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
        Animator animator = GetComponent<Animator>();

        // The cast must match the boxed int that OnSave enqueued.
        int paramsCount = (int)data.Dequeue();

        while (paramsCount-- > 0)
        {
            string key = (string)data.Dequeue();
            // Both items of a pair are dequeued before the lookup, so an unknown name still leaves
            // the queue aligned for the next pair and the next handler.
            object value = data.Dequeue();

            // Matching by name means parameters reordered since the save still get the right
            // values.
            AnimatorControllerParameter param = animator.parameters.FirstOrDefault(p => p.name == key);

            if (param != null)
            {
                if (param.type == AnimatorControllerParameterType.Float)
                {
                    animator.SetFloat(key, (float)value);
                }
                else if (param.type == AnimatorControllerParameterType.Int)
                {
                    animator.SetInteger(key, (int)value);
                }
                else if (param.type == AnimatorControllerParameterType.Bool)
                {
                    animator.SetBool(key, (bool)value);
                }
            }
            else
            {
                Debug.LogError("Parameter " + key + " not available");
            }
        }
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
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
