/*
 * Static helpers for shifting a vector along x or y, averaging transforms' world positions and
 * reading a list's last element.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EdUtils
{
    public static Vector3 AddX(Vector3 v, float x)
    {
        return new Vector3(v.x + x, v.y, v.z);
    }

    public static Vector3 AddY(Vector3 v, float y)
    {
        return new Vector3(v.x, v.y + y, v.z);
    }

    public static Vector3 AveragePositions(List<Transform> transforms)
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < transforms.Count; i++)
        {
            sum += transforms[i].position;
        }
        // An empty list makes this 0/0, giving NaN in every component.
        return sum / transforms.Count;
    }

    public static T Last<T>(List<T> list)
    {
        // An empty list throws, as index -1 is out of range.
        return list[list.Count - 1];
    }
}
