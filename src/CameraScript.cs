using UnityEngine;

/// <summary>
/// The game camera.
/// </summary>
public class CameraScript : MonoBehaviour
{
    public static CameraScript instance;

    public Camera m_cam;

    private Vector3 startPos;

    void Awake()
    {
        instance = this;
        startPos = m_cam.transform.position;
    }

    public void Reset()
    {
        m_cam.transform.position = startPos;
    }
}
