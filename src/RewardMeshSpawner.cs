/*
 * Shows a newly won pair under this panel: each call destroys the previous pair, instantiates the
 * two models as children that keep their local transforms, and sets the name label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the pair of a newly won character on the reveal panel.
/// </summary>
public class RewardMeshSpawner : MonoBehaviour
{
    public static RewardMeshSpawner instance;

    public Button equipNowButton;
    public Text characterName;

    /// <summary>
    /// Starts empty, so the first call has nothing to destroy.
    /// </summary>
    private GameObject[] spawned = new GameObject[0];

    void Awake()
    {
        instance = this;
    }

    public void SetObjectsToSpawn(GameObject player1, GameObject player2, string name)
    {
        for (int i = 0; i < spawned.Length; i++)
        {
            Destroy(spawned[i]);
        }
        spawned = new GameObject[] { Instantiate(player1), Instantiate(player2) };
        for (int i = 0; i < spawned.Length; i++)
        {
            spawned[i].transform.SetParent(transform, false);
        }
        characterName.text = name;
    }
}
