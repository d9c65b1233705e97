using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays platforms end to end, each one's left edge at the top right of the one before.
/// </summary>
public class GroundSpawner : MonoBehaviour
{
    public static GroundSpawner instance;

    /// <summary>
    /// Platforms laid at the start of every run.
    /// </summary>
    public GameObject[] startPlatforms;
    public PlatformDifficultyContainer[] difficultyContainers;

    /// <summary>
    /// Index of the difficulty container the last platform came from.
    /// </summary>
    [HideInInspector]
    public int lastAddedKitIndex;

    private List<GameObject> platforms = new List<GameObject>();
    private Vector2 topRight;
    private int nextGroundID;

    void Awake()
    {
        instance = this;
        topRight = transform.position;
    }

    void Start()
    {
        Reset();
    }

    public void ClearPlatforms()
    {
        for (int i = 0; i < platforms.Count; i++)
        {
            if (platforms[i])
            {
                Destroy(platforms[i]);
            }
        }
        platforms.Clear();
        topRight = transform.position;
        nextGroundID = 0;
    }

    public Vector2 getTopRightPos()
    {
        return topRight;
    }

    /// <summary>
    /// Places a copy of the prefab after the last platform. A challenge level numbers its own
    /// platforms (keepGroundIDs); others are numbered in the order they are laid.
    /// </summary>
    public void SpawnNewPlatform(GameObject prefab, bool keepGroundIDs)
    {
        GameObject platform = Instantiate(prefab);
        platform.transform.SetParent(transform, false);

        Collider2D[] cols = platform.GetComponentsInChildren<Collider2D>(true);
        float left = cols[0].bounds.min.x;
        for (int i = 1; i < cols.Length; i++)
        {
            left = Mathf.Min(left, cols[i].bounds.min.x);
        }
        platform.transform.position += Vector3.right * (topRight.x - left);

        Vector2 newTopRight = cols[0].bounds.max;
        for (int i = 1; i < cols.Length; i++)
        {
            newTopRight.x = Mathf.Max(newTopRight.x, cols[i].bounds.max.x);
            newTopRight.y = Mathf.Max(newTopRight.y, cols[i].bounds.max.y);
        }
        topRight = newTopRight;

        if (!keepGroundIDs)
        {
            GroundScorer[] scorers = platform.GetComponentsInChildren<GroundScorer>(true);
            for (int i = 0; i < scorers.Length; i++)
            {
                scorers[i].groundID = nextGroundID++;
            }
        }
        platforms.Add(platform);
    }

    public void Reset()
    {
        ClearPlatforms();
        for (int i = 0; i < startPlatforms.Length; i++)
        {
            SpawnNewPlatform(startPlatforms[i], false);
        }
    }

    /// <summary>
    /// Lays the next platform, from the container whose score range holds the current score.
    /// </summary>
    public void SpawnGround()
    {
        int score = PlayerController.instance.score;
        int kit = 0;
        while (score < difficultyContainers[kit].startSpawningScore || score >= difficultyContainers[kit].stopSpawningScore)
        {
            kit++;
        }
        lastAddedKitIndex = kit;
        GameObject[] choices = difficultyContainers[kit].junglePlatforms;
        SpawnNewPlatform(choices[Random.Range(0, choices.Length)], false);
    }
}
