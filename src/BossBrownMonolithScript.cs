/*
 * Runs a pooled monolith for BossBrown. On enable it plays a sound, re-arms rubble damage,
 * registers itself in ActiveMonoliths and breaks any active pushing stone within
 * monolithDestroyPushingStoneMinDistance on x. Its public methods set animator triggers, queue
 * camera shakes and switch collider modes. Breaking or starting the rubble attack removes it from
 * ActiveMonoliths, and ReturnToPool resets its triggers, adds it to gameObjectPoolBossBrown and
 * deactivates it. Update makes the colliders solid again only after the player has left them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBrownMonolithScript : MonoBehaviour, ICharacterCollision
{
    [SerializeField] private Collider2D rockPlayerCollider;
    [SerializeField] public Collider2D groundCollider;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Tracks the collider mode that is wanted. The colliders can lag behind it, because Update
    /// makes them solid only once the player is clear.
    /// </summary>
    private bool rockPlayerColliderShouldBeTrigger;
    public BossBrown bossBrown;
    public bool isBroken;

    public bool IgnoreCollision { get; set; }

    private void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
        // Starts non-solid, with the ground collider off, until SetColliderTriggerFalse is called.
        SetColliderTriggerTrue();
    }

    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Dust, 
            this.transform.position);

        BossBrownMonolithHitboxScript.monolithRubbleCanDealDamageToPlayer = true;

        isBroken = false;
        bossBrown.ActiveMonoliths.Add(this);

        for (int i = 0; i < bossBrown.ActivePushingStones.Count; i++)
        {
            // Example: a stone at x 3.0 and a monolith at x 4.2 are 1.2 apart, so the stone breaks
            // if the minimum distance is 1.2 or more.
            if (Mathf.Abs(bossBrown.ActivePushingStones[i].transform.position.x - this.transform.position.x) <= bossBrown.bossBrownData.monolithDestroyPushingStoneMinDistance)
            {
                bossBrown.ActivePushingStones[i].PushingStoneBreak();
            }
        }

    }

    private void Update()
    {
        // When the boss fight ends, an intact monolith breaks itself. isBroken is set first so
        // this branch runs only once.
        if (!isBroken && !GameMaster.IsFightingBoss)
        {
            isBroken = true;
            SetBreakTrigger();
            return;
        }

        // The collider turns solid only while the player is not touching it, so it never closes
        // around an overlapping player.
        if (rockPlayerCollider.isTrigger && !rockPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(rockPlayerCollider, bossBrown.bossBrownData.whatIsPlayer))
        {
            rockPlayerCollider.isTrigger = false;
        }

        if (!groundCollider.gameObject.activeSelf && !rockPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(groundCollider, bossBrown.bossBrownData.whatIsPlayer))
        {
            groundCollider.gameObject.SetActive(true);
        }
    }

    public void AntecipationScreenShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.monolithFirstShakeIntensity, bossBrown.bossBrownData.monolithFirstShakeDuration, 0);
    }

    public void ScreenShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.monolithSecondShakeIntensity, bossBrown.bossBrownData.monolithSecondShakeDuration, 1);
    }

    private void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Only true switches the colliders at once. False just clears the wanted state and leaves
        // Update to restore both colliders when the player is clear.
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
        if (this.gameObject.activeSelf && bossBrown != null)
        {
            SetColliderTriggerTrue();
            anim.ResetTrigger("trigger");
            anim.ResetTrigger("break");
            SetColliderTriggerTrue();
            // The object goes into the pool list before it is deactivated, then is moved to the
            // origin with zero rotation for its next use.
            bossBrown.gameObjectPoolBossBrown.Add(this.gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public void SetAnimTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Surge, this.transform.position);
        anim.SetTrigger("trigger");
    }

    public void SetBreakTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Destroy, this.transform.position);
        // List.Remove returns false instead of throwing when the monolith was already removed, as
        // happens after a rubble attack.
        bossBrown.ActiveMonoliths.Remove(this);
        anim.SetTrigger("break");
        SetColliderTriggerTrue();
    }

    public void SetRubbleAttackTrigger()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.monolithRubbleScreenShakeIntensityAndDuration.x,
            bossBrown.bossBrownData.monolithRubbleScreenShakeIntensityAndDuration.y,
            2);

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Monolith_Rubble, this.transform.position);

        bossBrown.ActiveMonoliths.Remove(this);
        anim.SetTrigger("attack");
        SetColliderTriggerTrue();
    }
}
