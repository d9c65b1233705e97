using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recycled copies of one prefab, waiting to be reused.
/// </summary>
public class RecycleStack
{
    private Stack<GameObject> objects = new Stack<GameObject>();

    public void Push(GameObject obj)
    {
        objects.Push(obj);
    }

    /// <summary>
    /// A recycled copy, or null when there is none left.
    /// </summary>
    public GameObject Pop()
    {
        while (objects.Count > 0)
        {
            GameObject obj = objects.Pop();
            if (obj)
            {
                return obj;
            }
        }
        return null;
    }
}
