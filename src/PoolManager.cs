/*
 * Reuses inactive copies of each prefab. GetGameObject pops one from that prefab's RecycleStack,
 * or instantiates a new copy and records its prefab, then parents, places and activates it.
 * Recycle deactivates an object, moves it under GameController's poolContainer and pushes it back
 * on its prefab's stack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses switched-off copies of prefabs instead of making new ones.
/// </summary>
public static class PoolManager
{
    static Dictionary<GameObject, RecycleStack> stacks = new Dictionary<GameObject, RecycleStack>();
    /// <summary>
    /// Filled only for copies that GetGameObject instantiates, so Recycle on any other object fails
    /// this lookup and throws.
    /// </summary>
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    static RecycleStack StackFor(GameObject prefab)
    {
        RecycleStack stack;
        if (!stacks.TryGetValue(prefab, out stack))
        {
            stack = new RecycleStack();
            stacks[prefab] = stack;
        }
        return stack;
    }

    public static GameObject GetGameObject(GameObject prefab)
    {
        return GetGameObject(prefab, prefab.transform.position, null);
    }

    public static GameObject GetGameObject(GameObject prefab, Vector3 pos, Transform parent)
    {
        GameObject obj = StackFor(prefab).Pop();
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
            prefabOf[obj] = prefab;
        }
        obj.transform.SetParent(parent);
        obj.transform.position = pos;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(GameController.instance.poolContainer);
        StackFor(prefabOf[obj]).Push(obj);
    }
}
