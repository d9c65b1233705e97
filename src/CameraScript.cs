using UnityEngine;

/// <summary>
/// The game camera.
/// </summary>
public class CameraScript : MonoBehaviour
{
    public static CameraScript instance;

    public Camera m_cam;

    private Vector3 startPos;
    private float offsetFromPlayers;

    void Awake()
    {
        instance = this;
        startPos = m_cam.transform.position;
    }

    void Start()
    {
        offsetFromPlayers = startPos.x - PlayersMiddleX();
    }

    /// <summary>
    /// Follows the middle of the two players in x; y and z stay.
    /// </summary>
    void LateUpdate()
    {
        Vector3 pos = m_cam.transform.position;
        pos.x = PlayersMiddleX() + offsetFromPlayers;
        m_cam.transform.position = pos;
    }

    float PlayersMiddleX()
    {
        PlayerObject[] players = PlayerController.instance.Players;
        return (players[0].transform.position.x + players[1].transform.position.x) / 2f;
    }

    public void Reset()
    {
        m_cam.transform.position = startPos;
    }
}
