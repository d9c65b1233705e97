using UnityEngine;

/// <summary>
/// Cleans up its platform once it is far enough behind the camera.
/// </summary>
public class PlatformDistanceDeleter : MonoBehaviour
{
    public GroundScorer scorer;
    public float distanceBehindCamera = 40f;

    private bool cleaned;

    void Update()
    {
        if (!cleaned && transform.position.x < CameraScript.instance.m_cam.transform.position.x - distanceBehindCamera)
        {
            cleaned = true;
            scorer.Cleanup();
        }
    }
}
