/*
 * Runs the mega crusher attack. Enter chooses one of three rails near the first enemy target, with
 * the player's position predicted ahead by speed. It then shows an anticipation object at that
 * rail's X. Action events play a yell, speed up the arena mechanisms, and stop the yell. Every
 * event after the third spawns a crusher at the X stored in workVector during Enter. Exit restores
 * gravity, starts the cooldown and returns the yell effect to the pool if it is still active.
 */
using UnityEngine;
public class BossPurpleAttack9 : BossPurpleState
{
    /// <summary>
    /// Counts action events since Enter; 0 to 2 choose a fixed step, and 3 or more spawn a crusher
    /// each time.
    /// </summary>
    private int counter;

    /// <summary>
    /// Keeps the chosen rail X from Enter so that crusher spawns reuse it with only the height
    /// changed.
    /// </summary>
    private Vector2 workVector;

    /// <summary>
    /// Kept so the yell can be stopped on the third event and returned to the pool in Exit.
    /// </summary>
    private GameObject yellEffectRef;

    public BossPurpleAttack9(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            yellEffectRef = bossPurple.ActivateObjectFromPool(bossPurpleData.yellParticles, bossPurple.aux.position, Quaternion.Euler(Vector3.zero), bossPurple.aux);
        }
        else if (counter == 1)
        {
            BossPurple.autoPlatformDropsAreActive = false;
            // The new rate is the boss's default rate plus the mega crusher multiplier, reached
            // over the given change time.
            bossPurple.purpleArenaMechanismsManager.AdjustMechanismsAndChangeSecondary(bossPurple.CurrentMechanismsDefaultRate + bossPurpleData.megaCrusherMechanismsAddedMultiplier, bossPurpleData.megaCrusherMechanismsTimeToChange, true);

        }
        else if (counter == 2)
        {

            ParticleSystem[] particles = yellEffectRef.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                // Stopping emission lets particles already in the air finish instead of vanishing
                // at once.
                particle.Stop();
            }
        }
        else
        {
            workVector.Set(workVector.x, bossPurpleData.megaCrusherSpawnHeight);
            bossPurple.ActivateObjectFromPool(bossPurpleData.megaCrusherObj, workVector, Quaternion.Euler(0f, 0f, 0f));
        }

        counter++;

    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        counter = 0;

        BossPurpleMegaCrusher.currentMegaCrusherZone = ReturnTargetMegaCrusherZone(GameMaster.CurrentTargetForEnemiesList[0]);

        workVector.Set(bossPurpleData.megaCrusherSpawnsX[BossPurpleMegaCrusher.currentMegaCrusherZone], bossPurpleData.megaCrusherAntecipationHeight);
        bossPurple.ActivateObjectFromPool(bossPurpleData.megaCrusherAntecipationObj, workVector, Quaternion.Euler(0f, 0f, 0f));

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleYell_MegaCrusher, bossPurple.aux.position);

    }

    public override void Exit()
    {
        base.Exit();
        bossPurple.RB.gravityScale = bossPurpleData.baseGravityScale;
        bossPurple.DeactivateCloudPlatformIfPossible();

        bossPurple.Attack9CooldownStartTime = Time.time;

        // Returned only while still active, so an effect that was already deactivated is not
        // pooled twice.
        if (yellEffectRef != null && yellEffectRef.activeSelf == true)
        {
            bossPurple.ReturnObjectToPool(yellEffectRef);
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!isExitingState)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        bossPurple.SetVelocityZero();
    }

    /// <summary>
    /// Returns an index from 0 to 2 into megaCrusherSpawnsX.
    /// </summary>
    public int ReturnTargetMegaCrusherZone(Transform target)
    {
        float targetPos = target.position.x;

        if (target.CompareTag("PlayerTag"))
        {
            // The lead grows linearly with speed and is capped once speed reaches
            // megaCrusherMaxPredictSpeed. With a max distance of 4, a max speed of 8 and a speed
            // of 4, the target moves 2 units in the facing direction.
            targetPos += GameMaster.playerStaticRef.FacingDirection * Mathf.Lerp(0f, bossPurpleData.megaCrusherMaxPredictDistance, Mathf.InverseLerp(0f, bossPurpleData.megaCrusherMaxPredictSpeed, Mathf.Abs(bossPurple.Player.rb.velocity.x)));
        }

        int targetRail = 0;

        for (int i = 1; i < 0 + 3; i++)
        {
            // The strict less-than keeps the lower index on a tie.
            if (Mathf.Abs(bossPurpleData.megaCrusherSpawnsX[i] - targetPos) < Mathf.Abs(bossPurpleData.megaCrusherSpawnsX[targetRail] - targetPos))
            {
                targetRail = i;
            }
        }

        return targetRail;
    }
}
