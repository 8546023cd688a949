/*
 * A pooled copy of the purple boss that reuses BossPurple's state machine and attack states,
 * taking its player, data and shared lists from mainBossPurple. Start builds its own material copy
 * and a full set of states. OnEnable runs on every spawn from the pool: it rolls a lifetime,
 * registers the decoy in bossAndDecoysList, claims a sorting order once, sets facing from its y
 * rotation and refills health. ReturnDecoyToPool reverses the registration and the active-decoy
 * count, then hands the object back.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PurpleDecoyScript : BossPurple, IDamageable
{
    public override void Awake()
    {
        BossCurrentEffect = 0;
        isDecoy = true;
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void Start()
    {
        Player = BossPurple.mainBossPurple.Player;
        bossPurpleData = BossPurple.mainBossPurple.bossPurpleData;

        // Each decoy gets its own material instance, so its flash colour changes do not touch
        // other objects sharing the original material.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossPurpleData.decoyHitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);

        BossPurpleSM = new BossPurpleSM();

        BossPurpleIntroState = new BossPurpleIntroState(this, BossPurpleSM, bossPurpleData, "intro");
        BossPurpleDeathState = new BossPurpleDeathState(this, BossPurpleSM, bossPurpleData, "death");
        BossPurpleHubState = new BossPurpleHubState(this, BossPurpleSM, bossPurpleData, "hub");
        BossPurpleAttack0 = new BossPurpleAttack0(this, BossPurpleSM, bossPurpleData, "attack0");
        BossPurpleAttack1 = new BossPurpleAttack1(this, BossPurpleSM, bossPurpleData, "attack1");
        BossPurpleAttack2 = new BossPurpleAttack2(this, BossPurpleSM, bossPurpleData, "attack2");
        BossPurpleAttack3 = new BossPurpleAttack3(this, BossPurpleSM, bossPurpleData, "attack3");
        BossPurpleAttack4 = new BossPurpleAttack4(this, BossPurpleSM, bossPurpleData, "attack4");
        BossPurpleAttack5 = new BossPurpleAttack5(this, BossPurpleSM, bossPurpleData, "attack5");
        BossPurpleAttack6 = new BossPurpleAttack6(this, BossPurpleSM, bossPurpleData, "attack6");
        BossPurpleAttack7 = new BossPurpleAttack7(this, BossPurpleSM, bossPurpleData, "attack7");
        BossPurpleAttack8 = new BossPurpleAttack8(this, BossPurpleSM, bossPurpleData, "attack8");

        BossPurpleSM.Initialize(BossPurpleHubState);

        // Starting each listed cooldown 99 seconds in the past means any of those cooldowns
        // shorter than 99 seconds has already elapsed.
        Attack0CooldownStartTime = Time.time - 99f;
        Attack1CooldownStartTime = Time.time - 99f;
        Attack2CooldownStartTime = Time.time - 99f;
        Attack4CooldownStartTime = Time.time - 99f;
        Attack5CooldownStartTime = Time.time - 99f;
        Attack6CooldownStartTime = Time.time - 99f;
        Attack7CooldownStartTime = Time.time - 99f;
        Attack8CooldownStartTime = Time.time - 99f;
    }

    private void OnEnable()
    {
        // The lifetime is a random float between the x and y of decoyLifeDuration.
        DecoyMaxDuration = Random.Range(bossPurpleData.decoyLifeDuration.x, bossPurpleData.decoyLifeDuration.y);
        SpawnTime = Time.time;

        bossPlayerColliderScript.bossPlayerCollider.enabled = true;
        BossCollider.enabled = true;

        CanTakeHit = false;
        // The decoy ignores hits until the invoked method runs, decoyFirstDelayToTakeHit seconds
        // after each spawn.
        Invoke("SetCanTakeHitToTrue", bossPurpleData.decoyFirstDelayToTakeHit);

        BossPurple.mainBossPurple.bossAndDecoysList.Add(this);

        // A sortingOrder of 0 means no order has been claimed yet. The first free value is taken
        // and removed from the shared list so two decoys do not share it. The list must not be
        // empty here, or indexing it throws.
        if (SpriteRenderer.sortingOrder == 0)
        {
            SpriteRenderer.sortingOrder = BossPurple.mainBossPurple.availableDecoyOrderInLayerList[0];
            BossPurple.mainBossPurple.availableDecoyOrderInLayerList.RemoveAt(0);
        }
        DefaultOrderInLayer = SpriteRenderer.sortingOrder;
        SpriteRenderer.sortingLayerName = "Foreground";

        // A y angle near 0 faces right (1); anything else, such as 180, faces left (-1).
        if (Mathf.Abs(transform.rotation.eulerAngles.y) < 1f)
        {
            FacingDirection = 1;
        }
        else
        {
            FacingDirection = -1;
        }
        DecoyFirstIdle = true;

        RB.gravityScale = bossPurpleData.baseGravityScale;
        IsGrounded = true;
        BossCollider.isTrigger = false;
        SetBossMainColliderShouldBeTriggerTo(false);
        SetVelocityZero();

        BossOrDecoyMaxHealth = bossPurpleData.decoyHealth;
        ChangeHealth(BossOrDecoyMaxHealth);

        // On the first enable Start has not run yet, so the state machine is still null and Start
        // initializes it. Later respawns reset it to the hub state here.
        if (BossPurpleSM != null)
        {
            BossPurpleSM.Initialize(BossPurpleHubState);
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public static void ReturnDecoyToPool(BossPurple bossPurple) //must run while the boss is still alive (not inside an IEnum.stun - which will be interrupted when it gets removed from the currently active list, never returning control to the state, that will crash player, who is also content on this list)
    {
        bossPurple.AddedSpriteRenderer.sortingLayerName = "Enemy And Platforms";
        bossPurple.AddedSpriteRenderer.sortingOrder = 10;
        BossPurple.mainBossPurple.bossAndDecoysList.Remove(bossPurple);
        bossPurple.CanTakeHit = false; //so it doesnt interfere
        bossPurple.KillCurrentTweenIfNotNull();
        // The decoy switches to the intro state before leaving the pool.
        bossPurple.BossPurpleSM.ChangeState(bossPurple.BossPurpleIntroState);
        bossPurple.bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        BossPurple.mainBossPurple.NumberOfActiveDecoys--;
        BossPurple.mainBossPurple.ReturnObjectToPool(bossPurple.gameObject);
    }
}
