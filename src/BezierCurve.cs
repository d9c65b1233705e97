using UnityEngine;

/// <summary>
/// Cubic Bézier curve through four control points, given relative to this object.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];

    protected void Start()
    {
    }

    public Vector3 GetPointOnCurve(float t)
    {
        float u = 1f - t;
        Vector3 local = points[0] * (u * u * u) + points[1] * (3f * u * u * t) + points[2] * (3f * u * t * t) + points[3] * (t * t * t);
        return transform.position + local;
    }

    protected void OnValidate()
    {
        if (points == null || points.Length != 4)
        {
            System.Array.Resize(ref points, 4);
        }
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Vector3 last = GetPointOnCurve(0f);
        for (int i = 1; i <= 20; i++)
        {
            Vector3 next = GetPointOnCurve(i / 20f);
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }
}
