/*
 * Ground fire effect that follows the boss at a fixed height while active. Its public methods set
 * animator triggers and the active flag, and the animator plays surge, fade and teleport states.
 */
using FMODUnity;
using UnityEngine;

public class JadeGroundFireScript : MonoBehaviour
{
    [SerializeField] private BossCrimson bossCrimson;
    private Vector2 workVector;
    public bool GroundFireIsActive { get; private set; }
    private Animator animator;
    private bool fadeAfterTeleportOut;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        GroundFireIsActive = false;
    }

    private void FixedUpdate()
    {
        if (GroundFireIsActive)
        {
            // x is the boss's x plus the offset in its facing direction. For example, an offset of
            // 2 with FacingDirection -1 puts the fire 2 units left of the boss.
            workVector.Set(bossCrimson.transform.position.x + bossCrimson.bossCrimsonData.crimsoFireXOffset * bossCrimson.FacingDirection,
            bossCrimson.bossCrimsonData.crimsonFireHeight);
            transform.position = workVector;
        }
    }

    public void Fade()
    {
        GroundFireIsActive = false;
        animator.SetTrigger("fade");
    }

    public void Surge()
    {
        GroundFireIsActive = true;
        animator.SetTrigger("surge");
    }

    public void TeleportIn()
    {
        GroundFireIsActive = true;
        animator.SetTrigger("teleport_in");
    }

    /// <summary>
    /// Neither teleport-out overload changes GroundFireIsActive, so the fire keeps following the
    /// boss.
    /// </summary>
    public void TeleportOut()
    {
        animator.SetTrigger("teleport_out");
    }

    public void TeleportOut(bool fadeAfterOut)
    {
        animator.SetTrigger("teleport_out");
        this.fadeAfterTeleportOut = fadeAfterOut;
    }

    /// <summary>
    /// Uses up the flag set by TeleportOut(true): the first call fades the fire, and later calls do
    /// nothing until it is set again.
    /// </summary>
    public void FadeIfSet()
    {
        if (fadeAfterTeleportOut)
        {
            fadeAfterTeleportOut = false;
            Fade();
        }
    }
}
