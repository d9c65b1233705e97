using UnityEngine;

/// <summary>
/// One link of the rope; the players carry one too, as its two ends.
/// </summary>
public class RopeSegment : MonoBehaviour
{
    public float distance;
    public float maxDistance;
    public float stiffnes;
    public Vector3 offset;
    public float drag;
    public RopeSegment[] connectedTo;
    public Material lineRendMaterial;

    private LineRenderer lineRend;
    private Vector3 velocity;

    public void Init()
    {
        lineRend = GetComponent<LineRenderer>();
        if (!lineRend)
        {
            lineRend = gameObject.AddComponent<LineRenderer>();
        }
        lineRend.material = lineRendMaterial;
    }

    void FixedUpdate()
    {
        // The players move by their own bodies; only the links between them are pulled here.
        if (GetComponent<PlayerObject>())
            return;

        Vector3 pos = transform.position;
        for (int i = 0; i < connectedTo.Length; i++)
        {
            Vector3 toNeighbour = connectedTo[i].transform.position - pos;
            float len = toNeighbour.magnitude;
            if (len > distance)
            {
                velocity += toNeighbour.normalized * (len - distance) * stiffnes;
            }
        }
        velocity *= Mathf.Clamp01(1f - drag * Time.fixedDeltaTime);
        pos += velocity * Time.fixedDeltaTime;

        // No link is left farther than maxDistance from a neighbour.
        for (int i = 0; i < connectedTo.Length; i++)
        {
            Vector3 fromNeighbour = pos - connectedTo[i].transform.position;
            if (fromNeighbour.magnitude > maxDistance)
            {
                pos = connectedTo[i].transform.position + fromNeighbour.normalized * maxDistance;
            }
        }
        transform.position = pos;

        if (lineRend)
        {
            lineRend.positionCount = 2;
            lineRend.SetPosition(0, pos + offset);
            lineRend.SetPosition(1, connectedTo[1].transform.position + offset);
        }
    }
}
