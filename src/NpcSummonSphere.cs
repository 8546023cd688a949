/*
 * A sphere the player interacts with to summon an NPC. Standing in its trigger makes it the
 * current interactive and shows an input tip, but only one second after it is enabled, and only
 * while PetalsBorrowedTimeIsActive and OwlBoyFollowScript.startedToFollow are false.
 * PerformInteraction, when the player is also grounded, starts the clap sound, the player's summon
 * animation and the camera tween. CallSummonNpcEvent then shrinks the sphere, shows the light ball
 * and raises summonNpcEvent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class NpcSummonSphere : MonoBehaviour, IInteractive
{
    private bool playerOnTrigger;
    /// <summary>
    /// The last sphere the player stepped into, set together with CurrentInteractive so it can be
    /// reached statically.
    /// </summary>
    public static NpcSummonSphere instance;

    [SerializeField] private FadeTextScript input;
    [SerializeField] private GameObject npcSummonLightBall;
    [SerializeField] private Transform sphereParticlesParent;
    [SerializeField] private float shrinkDuration = 1f;
    public UnityEvent summonNpcEvent;

    /// <summary>
    /// Never reset here, so one sphere can start a summon only once even if the player leaves and
    /// comes back.
    /// </summary>
    private bool alreadyStartSummon = false;
    private bool canSummonNpc;

    private void OnEnable()
    {
        // For the first second after enabling, OnTriggerStay2D ignores the player.
        Invoke(nameof(SetCanSummonTrue), 1f);        
    }

    public void CallSummonNpcEvent()
    {                
        // The object is disabled only when the shrink tween finishes, after shrinkDuration
        // seconds.
        sphereParticlesParent.DOScale(0f, shrinkDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        if (npcSummonLightBall != null)
        {
            npcSummonLightBall.SetActive(true);
        }
        summonNpcEvent.Invoke();
    }

    public void SetCanSummonTrue()
    {
        canSummonNpc = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Using Stay instead of Enter lets this succeed later while the player is still inside,
        // for example once the delay ends; playerOnTrigger stops it from repeating every frame.
        if (canSummonNpc && !playerOnTrigger && collision.CompareTag("PlayerTag")
            && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive
            && !OwlBoyFollowScript.startedToFollow)
        {
            InputHandler.CurrentInteractive = this;
            instance = this;
            playerOnTrigger = true;
            input.ActivateObj();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }
            playerOnTrigger = false;
            input.SetIsRegressingToTrue();
        }
    }

    public void PerformInteraction()
    {
        if (playerOnTrigger && !alreadyStartSummon && GameMaster.playerStaticRef.IsGrounded
            && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive
            && !OwlBoyFollowScript.startedToFollow)
        {
            alreadyStartSummon = true;
            GameMaster.playerStaticRef.StartClapChargingSoundInstance(true) ;

            input.SetIsRegressingToTrue();
            GameMaster.playerStaticRef.anim.SetTrigger("summonNpcTrigger");
            VirtualCameraScript.Instance.NpcSummonCameraTween();
        }
    }
}
