/*
 * Runs one rope-tied player through Running, Jumping, Falling and Dead. Jump applies an impulse,
 * and FixedUpdate turns a jump into a fall once vertical speed goes negative. Touching anything
 * with a GroundScorer in its parents makes the player grounded and Running again and scores the
 * landing. Sounds and models come from PlayerController's current skin, picking the first- or
 * second-player field by whether this object is Players[0]. Die ends the round by setting the game
 * state to EOR, and Reset restores the position recorded in Awake.
 */
using UnityEngine;

/// <summary>
/// One of the two players tied by the rope.
/// </summary>
public class PlayerObject : MonoBehaviour
{
    public enum PlayerStates
    {
        Running, Jumping, Falling, Dead
    }

    public EmojiHandler myEmojiHandler;
    public PlayerObject otherPlayerObject;
    public bool hasJumped;
    public bool isGrounded = true;
    public PlayerStates currentState;
    public Vector2 jumpForce;

    public static float gravityModifier = 1f;
    /// <summary>
    /// groundID of the last platform either player landed on.
    /// </summary>
    public static int lastBlockLanded;

    private Rigidbody2D m_rigidBody;
    private Vector3 startPos;
    private GameObject model;

    void Awake()
    {
        m_rigidBody = GetComponent<Rigidbody2D>();
        startPos = transform.position;
    }

    bool IsFirstPlayer()
    {
        // Any object other than Players[0] counts as the second player.
        return PlayerController.instance.Players[0] == this;
    }

    public void Die(string reason)
    {
        currentState = PlayerStates.Dead;
        GameSkin skin = PlayerController.instance.GetCurrentSkinInfo();
        AudioController.Play(IsFirstPlayer() ? skin.death : skin.death2);
        Debug.Log(reason);
        GameController.currentState = GameStates.EOR;
    }

    public void Reset()
    {
        transform.position = startPos;
        m_rigidBody.velocity = Vector2.zero;
        currentState = PlayerStates.Running;
        isGrounded = true;
        hasJumped = false;
        // lastBlockLanded is static, so resetting either player clears it for both.
        lastBlockLanded = 0;
        PlayerController.CanJump = true;
    }

    public void Jump()
    {
        hasJumped = true;
        isGrounded = false;
        currentState = PlayerStates.Jumping;
        m_rigidBody.AddForce(jumpForce, ForceMode2D.Impulse);
        GameSkin skin = PlayerController.instance.GetCurrentSkinInfo();
        AudioController.Play(IsFirstPlayer() ? skin.jump : skin.jump2);
    }

    void FixedUpdate()
    {
        if (currentState == PlayerStates.Jumping && m_rigidBody.velocity.y < 0)
        {
            currentState = PlayerStates.Falling;
        }
    }

    public void Stop()
    {
        m_rigidBody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Replaces the model with a copy of the current skin's model for this player.
    /// </summary>
    public void SwapSkin()
    {
        GameSkin skin = PlayerController.instance.GetCurrentSkinInfo();
        if (model)
        {
            Destroy(model);
        }
        model = Instantiate(IsFirstPlayer() ? skin.player1Model : skin.player2Model);
        // Passing false keeps the model's prefab local position and rotation, relative to this
        // player.
        model.transform.SetParent(transform, false);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        GroundScorer scorer = collision.collider.GetComponentInParent<GroundScorer>();
        if (scorer)
        {
            isGrounded = true;
            currentState = PlayerStates.Running;
            // Passed by ref, so AddScore can update the id that both players share.
            scorer.AddScore(ref lastBlockLanded);
            // Touching ground without a prior Jump only scores: there is no land sound and no
            // ResetCanJump call.
            if (hasJumped)
            {
                hasJumped = false;
                GameSkin skin = PlayerController.instance.GetCurrentSkinInfo();
                AudioController.Play(IsFirstPlayer() ? skin.land : skin.land2);
                PlayerController.instance.ResetCanJump();
            }
        }
    }
}
