/*
 * Places pooled coins along the inherited Bezier curve while enabled and returns them to the pool
 * when disabled. OnEnable fills myCoins with coinsToSpawnOnSpline coins at curve parameters 0, 1
 * and evenly spaced values between them, parenting each coin to this object. OnDisable recycles
 * every slot. Outside play mode, gizmo cubes mark the same points.
 */
using UnityEngine;

public class CoinSpline : BezierCurve
{
    public int coinsToSpawnOnSpline;
    GameObject[] myCoins;

    private void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        // Takes pooled coins on every enable.
        myCoins = new GameObject[coinsToSpawnOnSpline];
        Gizmos.color = Color.yellow;
        Vector3 point = GetPointOnCurve(0f);
        myCoins[0] = PoolManager.GetGameObject(GameController.instance.PlatformCoin, point, null);
        // SetParent keeps the world position, so each coin stays on its curve point and then moves
        // with this object.
        myCoins[0].transform.SetParent(transform);
        point = GetPointOnCurve(1f);
        myCoins[coinsToSpawnOnSpline - 1] = PoolManager.GetGameObject(GameController.instance.PlatformCoin, point, null);
        myCoins[coinsToSpawnOnSpline - 1].transform.SetParent(transform);
        for (int i = 1; i < coinsToSpawnOnSpline - 1; i++)
        {
            // For 5 coins the interior t values are 0.25, 0.5 and 0.75, between the ends at 0 and
            // 1.
            float t = i / (coinsToSpawnOnSpline - 1f);
            point = GetPointOnCurve(t);
            myCoins[i] = PoolManager.GetGameObject(GameController.instance.PlatformCoin, point, null);
            myCoins[i].transform.SetParent(transform);
        }
    }

    private void OnDisable()
    {
        // Gives the coins back to the pool.
        for (int i = 0; i < myCoins.Length; i++)
        {
            PoolManager.Recycle(myCoins[i]);
        }
    }

    private void OnValidate()
    {
        // A minimum of 2 keeps the first and last slots distinct.
        coinsToSpawnOnSpline = Mathf.Max(coinsToSpawnOnSpline, 2);
        base.OnValidate();
    }
    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.yellow;
            Vector3 point = GetPointOnCurve(0f);
            Gizmos.DrawCube(point, Vector3.one * 3f);
            point = GetPointOnCurve(1f);
            Gizmos.DrawCube(point, Vector3.one * 3f);
            for (int i = 1; i < coinsToSpawnOnSpline - 1; i++)
            {
                float t = i / (coinsToSpawnOnSpline - 1f);
                point = GetPointOnCurve(t);
                Gizmos.DrawCube(point, Vector3.one * 3f);
            }
        }
        base.OnDrawGizmos();
    }
}
