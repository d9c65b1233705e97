using System.Collections.Generic;
using UnityEngine;

public class GroundScorer : MonoBehaviour {

    private bool PointHasBeenGiven = false;
    public int groundID;
    
    [HideInInspector]
    public float xSize;
    private float eventTimer = 0;
    private Rigidbody2D m_rigidBody;
    private Collider2D col;

    private Vector3 rotationPoint;
    private Vector3 startPos;

    private GameObject cameraObj;


    public GameObject Coin;
    private GameObject myCoinObj;

    private Renderer[] childRenderers;
    private List<Material[]> childMats = new List<Material[]>();

    private float currentTimer = 0f;
    private float checkTimer = 1f;
    private float flashTimer;
    private bool flashCleanup = false;

    // Use this for initialization
    void Start () {
        childRenderers = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < childRenderers.Length; i++)
        {
            // Renderer.materials returns per-renderer instances, so these can change without
            // touching shared materials.
            childMats.Add(childRenderers[i].materials);
        }

        m_rigidBody = GetComponent<Rigidbody2D>();
        col = GetComponentInChildren<Collider2D>();
        xSize = col.bounds.size.x;

        // Bottom centre of the collider.
        rotationPoint = col.bounds.center - new Vector3(0, col.bounds.extents.y, 0);
        cameraObj = Camera.main.gameObject;

        if (Coin)
        {
            // Range(0, 100) yields 0 to 99, so coinChance 0 never spawns a coin and 100 always
            // does; 30 gives 30%.
            int randCoinChance = Random.Range(0, 100);
            if (randCoinChance < coinChance)
            {
                myCoinObj = PoolManager.GetGameObject(GameController.instance.PlatformCoin);
                this.myCoinObj.transform.SetParent(Coin.transform.parent);
                this.myCoinObj.transform.localPosition = Coin.transform.localPosition;
                // Scale comes from the pooled prefab, while position and rotation come from the
                // placeholder.
                this.myCoinObj.transform.localScale = GameController.instance.PlatformCoin.transform.localScale;
                this.myCoinObj.transform.localRotation = Coin.transform.localRotation;
                this.myCoinObj.SetActive(true);
                Destroy(Coin);
            }
            else
            {
                Coin.SetActive(false);
            }
        }

        // If we are not in a challenge level, allow distance deletion of obstacle
        if (ChallengeModePrefab.inst == null)
        {
            // Challenge levels keep their platforms; only endless runs remove them by distance.
            gameObject.AddComponent<PlatformDistanceDeleter>().scorer = this;
        }
    }

    // Update is called once per frame
    void Update () {
        if (PointHasBeenGiven)
        {
            // Zero marks an uncaptured position, so the start is taken on the first frame after
            // scoring.
            if (startPos == Vector3.zero)
            {
                startPos = transform.position;
            }
            eventTimer += Time.deltaTime;
            switch (myType)
            {
                case groundType.FALLING:
                    ///Fallen
                    if (eventTimer < fallingTime)
                    {
                        // Shakes 0.2 units either side; PingPong(t * 20, 1) makes each sweep take
                        // 0.05 s.
                        transform.position = Vector3.Lerp(startPos - Vector3.right * .2f, startPos + Vector3.right * .2f, Mathf.PingPong(eventTimer * 20, 1f));
                    }
                    else
                    {
                        // Then sinks 1 unit per second; the body is synced so physics follows the
                        // moved transform.
                        transform.Translate(0, -1 * Time.deltaTime, 0);
                        m_rigidBody.position = transform.position;
                    }
                    break;

                case groundType.TIPPING:

					if (m_rigidBody.isKinematic)
                    {
                        if (eventTimer < tippingTime)
                        {
                            // Wobbles between -1 and +1 degrees at the same rate as the falling
                            // shake.
                            transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0, 0, -1.0f)), Quaternion.Euler(new Vector3(0, 0, 1.0f)), Mathf.PingPong(eventTimer * 20, 1));
                        }
                        else
                        {
                            // Adjust layers
                            SetLayerRecursively(transform.parent.gameObject, LayerMask.NameToLayer("Default"));
                            // The call above reads the parent, so it must run before detaching.
                            // The recursion also sets this object to Default, so Ground is applied
                            // after.
                            transform.SetParent(null);
                            gameObject.layer = LayerMask.NameToLayer("Ground");
                            // Dynamic from here, so physics tips the platform over.
                            m_rigidBody.isKinematic = false;
                        }
                    }

					if (eventTimer > 1f)
					{
						if (transform.rotation.eulerAngles.z > 45f && transform.rotation.eulerAngles.z < 315f)
						{
							m_rigidBody.isKinematic = false;
						}
					}
					break;

				default:
                    break;
            }
        }
    }
    /// <summary>
    /// Sets the layer of an object and all of its children
    /// </summary>
    void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
    /// <summary>
    /// Clean up method for ground garbage collection
    /// </summary>
    public void Cleanup()
    {
        // The replacement platform is spawned before this one is removed.
        GroundSpawner.instance.SpawnGround();
        if (myCoinObj)
        {
            // Unparented first so destroying the platform doesn't destroy the pooled coin.
            myCoinObj.transform.parent = null;
            PoolManager.Recycle(myCoinObj);
        }
        if (transform.parent != null)
        {
            // Destroys the whole platform root when there is one.
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Adds score when player lands on platform
    /// </summary>
    public bool AddScore(ref int lastGroundID)
    {
        // Scores once per platform and only past the last block landed.
        if (!PointHasBeenGiven && PlayerObject.lastBlockLanded < groundID)
        {
            PointHasBeenGiven = true;
            if (groundID != 0)
            {
                // 100 for the landing plus 150 per skipped platform. Example: from 4 to 7 skips 2,
                // giving 400. Platform 0 gives nothing.
                PlayerController.instance.score += 100 + 150 * (groundID - (lastGroundID + 1));
            }
            lastGroundID = groundID;
            AudioController.Play("Complete");
            return true;
        }
        else
        {
            // Updated on a miss too, so the next skip count starts from this platform.
            lastGroundID = groundID;
            return false;
        }
    }

    public int coinChance;
    public groundType myType;
    public float tippingTime;

    public float fallingTime;
}
/// <summary>
/// Container to drive obstacle generation through a percentage down cascade based on the score threshold.
/// </summary>
[System.Serializable]
public class PlatformDifficultyContainer
{
    /// <summary>
    /// Score at which to start generating this platform type
    /// </summary>
    public float startSpawningScore = 0;
    /// <summary>
    /// Score at which to stop spawning this platform type.
    /// </summary>
    public float stopSpawningScore = 0;

    /// <summary>
    /// Runtime only: not saved with the asset and false on each load.
    /// </summary>
    [System.NonSerialized]
    public bool isSpawned = false;

    /// <summary>
    /// Holds all variations of jungle based platform prefabs.
    /// </summary>
    public GameObject[] junglePlatforms;

    /// <summary>
    /// Transition areas available for this platform type
    /// </summary>
    public TransitionArea[] transitions;
}

/// <summary>
/// A pair of transition zones with the platforms placed between them; the chance is out of 100.
/// </summary>
[System.Serializable]
public class TransitionArea
{
    /// <summary>
    /// Percentage based chance to spawn [ 0 - 100 ]
    /// </summary>
    [Header("Percentage / 100")]
    public int transitionChance;

    /// <summary>
    /// Prefab that will be used in creating the first transition zone
    /// </summary>
    public GameObject toTransitionArea;

    /// <summary>
    /// Prefab that will be used in creating the 2nd transition zone
    /// </summary>
    public GameObject fromTransitionArea;

    /// <summary>
    /// Possible platforms to spawn in between the two transition zones
    /// </summary>
    public GameObject[] transitionPlatforms;

    /// <summary>
    /// Distance of the platforms between the two sides
    /// </summary>
    public float transitionDistance;

}
