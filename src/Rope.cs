/*
 * Draws the rope as a two-point line from the first player to the second, each end shifted by its
 * own offset. It is drawn in LateUpdate, after Update, so the line follows this frame's positions.
 */
using UnityEngine;

/// <summary>
/// The rope drawn between the two players.
/// </summary>
public class Rope : MonoBehaviour
{
    public static Rope instance;

    public Vector2 ropeOffset;
    public Vector2 ropeOffset2;
    public float lineWidth = 1f;
    public float UVScrollRate;
    public bool needsFlip;
    /// <summary>
    /// Rope length the texture is laid along.
    /// </summary>
    public float renderLen { get; private set; }

    private LineRenderer lineRend;

    void Awake()
    {
        instance = this;
        lineRend = GetComponent<LineRenderer>();
    }

    public void SetRopeMat(Material mat)
    {
        lineRend.material = mat;
    }

    public void SetRopeRenderLen(float len)
    {
        renderLen = len;
    }

    void LateUpdate()
    {
        PlayerObject[] players = PlayerController.instance.Players;
        // Width and point count are reapplied every frame, so a change to lineWidth shows on the
        // next frame.
        lineRend.startWidth = lineWidth;
        lineRend.endWidth = lineWidth;
        lineRend.positionCount = 2;
        lineRend.SetPosition(0, players[0].transform.position + (Vector3)ropeOffset);
        lineRend.SetPosition(1, players[1].transform.position + (Vector3)ropeOffset2);
    }
}
