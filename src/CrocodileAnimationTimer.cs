/*
 * Switches an animated object between two states with a pair of timers and bobs its model while a
 * player touches it. Each timer's callback plays its animation, resets the other timer and changes
 * this object's layer; Start arms the open timer first. Both timers advance only while no
 * Player-layer collider touches, so the cycle pauses under a player. touchingTimer picks a height
 * from collideBobble that moves the model, and the collider offset shifts by the opposite amount.
 */
using UnityEngine;

public class CrocodileAnimationTimer : MonoBehaviour
{
    [SerializeField]
    Timer openTimer;
    [SerializeField]
    Timer closeTimer;

    [SerializeField]
    Animator m_anim;
    [SerializeField]
    string openAnim;
    [SerializeField]
    string closeAnim;
    [SerializeField]
    string openLayer;
    [SerializeField]
    string closeLayer;


    Collider2D col;

    Vector2 defaultColliderOffset;

    float touchingTimer = 0f;
    float startingPos;
    Vector3 currentPos;
    [SerializeField]
    AnimationCurve collideBobble;

    void Start()
    {
        openTimer.SetCallback(() =>
        {
            m_anim.Play(openAnim);
            closeTimer.Reset();
            gameObject.layer = LayerMask.NameToLayer(openLayer);
        });

        closeTimer.SetCallback(() =>
        {
            m_anim.Play(closeAnim);
            openTimer.Reset();
            gameObject.layer = LayerMask.NameToLayer(closeLayer);
        });
        openTimer.Reset();
        col = GetComponent<Collider2D>();
        currentPos = m_anim.transform.position;
        startingPos = currentPos.y;

        defaultColliderOffset = col.offset; 
    }

    void OnDisable()
    {
        // Restores the rest height so the next OnEnable reads that height rather than a bobbed
        // one.
        currentPos.y = startingPos;
        m_anim.transform.position = currentPos;
        touchingTimer = 0f;
    }

    void OnEnable()
    {
        currentPos = m_anim.transform.position;
        startingPos = currentPos.y;

        touchingTimer = 0f;
    }

    void Update()
    {      
        if (!col.IsTouchingLayers(1 << LayerMask.NameToLayer("Player")))
        {
            touchingTimer -= Time.deltaTime;
            openTimer.Update(Time.deltaTime);
            closeTimer.Update(Time.deltaTime);
        } else
        {
            touchingTimer += Time.deltaTime;
        }
        // Full contact takes one second to reach 1, and one second without contact brings it back
        // to 0.
        touchingTimer = Mathf.Clamp01(touchingTimer);
        currentPos.y = startingPos + collideBobble.Evaluate(touchingTimer);
        // A curve value of −0.3 lowers the model by 0.3 and raises the collider offset by 0.3.
        col.offset = defaultColliderOffset + new Vector2(0f, (startingPos - currentPos.y));
        m_anim.transform.position = currentPos;
    }
}
