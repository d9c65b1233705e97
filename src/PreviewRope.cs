using UnityEngine;

/// <summary>
/// The rope shown between a pair on character select.
/// </summary>
public class PreviewRope : MonoBehaviour
{
    LineRenderer Line
    {
        get { return GetComponent<LineRenderer>(); }
    }

    public void SetMat(Material mat)
    {
        Line.material = mat;
    }

    public void SetPos(Vector3[] positions)
    {
        Line.positionCount = positions.Length;
        Line.SetPositions(positions);
    }

    public void SetWidth(float width)
    {
        Line.startWidth = width;
        Line.endWidth = width;
    }
}
