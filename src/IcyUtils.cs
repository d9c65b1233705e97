using UnityEngine;

public static class IcyUtils
{
    /// <summary>
    /// True for a colour that was never set: all four channels 0.
    /// </summary>
    public static bool IsEmpty(Color col)
    {
        return col.r == 0 && col.g == 0 && col.b == 0 && col.a == 0;
    }
}
