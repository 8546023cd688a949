using UnityEngine;
using DG.Tweening;
using FMODUnity;

/// <summary>
/// Pooled rock pillar: rises under the player, pushes and hurts them, and breaks into rubble when
/// hit by the boss's hand; a second collider stands on it as ground.
/// </summary>
public class TairaBrownMonolith : MonoBehaviour, ICharacterCollision
{
    [SerializeField] private Collider2D rockPlayerCollider;
    [SerializeField] public Collider2D groundCollider;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject doubleRubbleObj;

    public bool IgnoreCollision { get; set; }
    private bool rockPlayerColliderShouldBeTrigger;
    public TairaBossScript tairaBoss;

    public bool isBroken = false;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
        // Starts in the pass-through state so a pillar spawned under the player does not shove
        // them before it rises.
        SetColliderTriggerTrue();
    }

    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_monolith_antecipation, transform.position);
        BossBrownMonolithHitboxScript.monolithRubbleCanDealDamageToPlayer = true;
        isBroken = false;
        // Registers with the boss so it can drive this pillar; the break and rubble paths clear it
        // again.
        tairaBoss.BrownMonolithRef = this;
    }

    private void Update()
    {
        // Once the fight ends, a standing pillar is broken rather than left in the arena.
        if(!GameMaster.IsFightingBoss && !isBroken)
        {
            isBroken = true;
            SetBreakTrigger();
        }

        // failsafe that disables player trigger if for some reason it gets stuck before a brown monolith activation
        if (rockPlayerCollider.isTrigger && !rockPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(rockPlayerCollider, tairaBoss.tairaData.whatIsPlayer))
        {
            rockPlayerCollider.isTrigger = false;
        }

        // failsafe that re-enables player ground collider if for some reason it gets stuck before a brown monolith activation
        if (!groundCollider.gameObject.activeSelf && !rockPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(groundCollider, tairaBoss.tairaData.whatIsPlayer))
        {
            groundCollider.gameObject.SetActive(true);
        }
    }
    public void AntecipationScreenShake()
    {
    }

    public void ScreenShake()
    {
    }

    /// <summary>
    /// Only true changes the colliders right away; false just clears the flag and lets Update
    /// restore solidity once the player has moved off.
    /// </summary>
    private void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        if (boolean)
        {
            rockPlayerCollider.isTrigger = true;
            groundCollider.gameObject.SetActive(false);
        }
        rockPlayerColliderShouldBeTrigger = boolean;
        IgnoreCollision = boolean;
    }

    public void SetColliderTriggerTrue()
    {
        SetBossPlayerColliderShouldBeTriggerTo(true);
    }

    public void SetColliderTriggerFalse()
    {
        SetBossPlayerColliderShouldBeTriggerTo(false);
    }
    public void ReturnToPool()
    {
        // Skips a pillar already pooled or with no boss, so calling this twice is harmless.
        if(gameObject.activeSelf && tairaBoss != null)
        {
            // If this is being called some other way than by the monomith's animation event listener, then data should be reset
            SetColliderTriggerTrue();
            // Cleared triggers keep a stale "trigger" or "break" from firing when the pooled
            // pillar is next enabled.
            anim.ResetTrigger("trigger");
            anim.ResetTrigger("break");
            SetColliderTriggerTrue();
            tairaBoss.ReturnToPool(gameObject);
        }
    }

    public void SetAnimTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Surge, transform.position);
        anim.SetTrigger("trigger");
    }

    // Player has dealt enough damage, starting cooldown on the skill.
    public void SetBreakTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Destroy, transform.position);
        anim.SetTrigger("break");
        SetColliderTriggerTrue();
        // Both break paths start the boss's cooldown from this moment.
        tairaBoss.BrownMonolithCooldownStartTime = Time.time;
        tairaBoss.BrownMonolithRef = null; // The brown monolith functionality is no longer controlled by the boss script, but the player's glancing blow still deals damage.
    }

    // Player did not deal enough damage, starting rubble attack sequence.
    public void SetRubbleAttackTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_monolith_rubble, transform.position);
        // Single rubble hides the second rubble object and sets the animator bool, since a pooled
        // pillar may still carry the double state.
        doubleRubbleObj.SetActive(false);
        anim.SetBool("doubleRubble", false);
        anim.SetTrigger("attack");
        SetColliderTriggerTrue();
        tairaBoss.BrownMonolithCooldownStartTime = Time.time;
        tairaBoss.BrownMonolithRef = null;
    }

    public void SetDoubleRubbleAttackTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_monolith_rubble, transform.position);
        doubleRubbleObj.SetActive(true);
        anim.SetBool("doubleRubble", true);
        anim.SetTrigger("attack");
        SetColliderTriggerTrue();
        tairaBoss.BrownMonolithCooldownStartTime = Time.time;
        tairaBoss.BrownMonolithRef = null;
    }
}
