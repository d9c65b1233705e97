using UnityEngine;

/// <summary>
/// How far the players have come this round.
/// </summary>
public class Distance : MonoBehaviour
{
    public static Distance Inst;

    public float distance;

    private float startX;

    void Awake()
    {
        Inst = this;
    }

    float FarthestX()
    {
        PlayerObject[] players = PlayerController.instance.Players;
        return Mathf.Max(players[0].transform.position.x, players[1].transform.position.x);
    }

    public void Init()
    {
        startX = FarthestX();
        distance = 0f;
    }

    void Update()
    {
        distance = Mathf.Max(distance, FarthestX() - startX);
    }
}
