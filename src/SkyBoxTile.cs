/*
 * Scrolls this tile left in local space at the shared parallaxSpeed each frame. Reset sets that
 * static speed to zero for every tile and returns this tile to where Awake found it.
 */
using UnityEngine;

/// <summary>
/// Background tile scrolled at the parallax speed.
/// </summary>
public class SkyBoxTile : MonoBehaviour
{
    public static SkyBoxTile instance;
    public static float parallaxSpeed;

    private Vector3 startPos;

    void Awake()
    {
        instance = this;
        startPos = transform.localPosition;
    }

    void Update()
    {
        transform.localPosition += Vector3.left * parallaxSpeed * Time.deltaTime;
    }

    public void Reset()
    {
        parallaxSpeed = 0f;
        transform.localPosition = startPos;
    }
}
