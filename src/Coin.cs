/*
 * Makes a pickup that a Player-layer collider collects once per enable. Collecting it increments
 * GameController.CoinParam, hides the child meshes and particles and plays a popup effect. Either
 * trigger callback can do the collecting. OnEnable resets the collected flag, shows the meshes
 * again and re-enables the collider, which lets the same object be collected again after being
 * re-enabled.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    public GameObject CoinPopPrefab;
    bool collected;

    [SerializeField]
    ParticleSystem PopupPFX;

    private Collider2D m_col;

    void OnEnable () {
        // Cached on the first enable, because OnEnable runs before Start.
        if (!m_col)
        {
            m_col = GetComponent<Collider2D>();
        }

        SetMeshRenderers(transform, true);

        if (PopupPFX)
        {
            // Stopped after SetMeshRenderers, which restarts child particle systems, so the popup
            // doesn't play when the coin reappears.
            PopupPFX.Stop();
        }

        collected = false;
        m_col.enabled = true;
    }
	
	void Update () {

    }

    static RecycleStack popupCoins = new RecycleStack();

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!collected)
        {
            // Only triggered by player.
            if (col.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                // The round's count is still 0 only for the first coin, so the Coin emoji shows
                // once per round.
                if (PlayerController.instance.coinsCollectedThisRound == 0)
                {
                    col.GetComponent<PlayerObject>().myEmojiHandler.DrawEmojis("Coin", null);
                }
                GameController.instance.CoinParam++;
                collected = true;
                SetMeshRenderers(transform, false);
            
                if (PopupPFX)
                {
                    // Played after SetMeshRenderers(false), so it isn't stopped even if it sits
                    // under this transform.
                    PopupPFX.Play();
                }
                m_col.enabled = false;
                // At exactly 15 coins the MoneyBag emoji is also given the other player's handler.
                if (PlayerController.instance.coinsCollectedThisRound == 15)
                {
                    PlayerObject ply = col.GetComponent<PlayerObject>();
                    ply.myEmojiHandler.DrawEmojis("MoneyBag", ply.otherPlayerObject.myEmojiHandler);
                }
            }
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (!collected)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                if (PlayerController.instance.coinsCollectedThisRound == 0)
                {
                    col.GetComponent<PlayerObject>().myEmojiHandler.DrawEmojis("Coin", null);
                }
                GameController.instance.CoinParam++;
                collected = true;
                SetMeshRenderers(transform, false);

                if (PopupPFX)
                {
                    PopupPFX.Play();
                }

                if (PlayerController.instance.coinsCollectedThisRound == 15)
                {
                    PlayerObject ply = col.GetComponent<PlayerObject>();
                    ply.myEmojiHandler.DrawEmojis("MoneyBag", ply.otherPlayerObject.myEmojiHandler);
                }
            }
        }
    }

    void SetMeshRenderers(Transform parentObj, bool state)
    {
        // Walks all descendants depth first but never touches the root's own components.
        foreach (Transform child in parentObj)
        {
            SetMeshRenderers(child, state);
            MeshRenderer mr = child.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                mr.enabled = state;
            }
            ParticleSystem psr = child.GetComponent<ParticleSystem>();
            if (psr != null)
            {
                if (state)
                    psr.Play();
                else
                    psr.Stop();
            }
        }
    }
}
