/*
 * Runs the giant-bullet attack from the air. Enter teleports the boss to LastTeleportPosX at air
 * height and sets up two attacks. LogicUpdate fires the animation trigger for each attack on a
 * timer. Each animation action event aims at the target. The first event spawns a giant bullet and
 * keeps a reference to it; the last event tells that same bullet to fire. After the last attack
 * and a delay, the state marks itself done.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossPinkAttack6 : BossPinkState
{
    bool leftIsValid;
    bool rightIsValid;
    List<float> leftTeleportZone = new List<float>();
    List<float> rightTeleportZone = new List<float>();
    float lastAttackTime;

    /// <summary>
    /// Attacks left. Greater than 1 means the event spawns a bullet; otherwise it fires the stored
    /// one.
    /// </summary>
    int numberOfAttacks;
    bool firstAttackDone;

    /// <summary>
    /// Set by the spawning event and used by the final event, so the spawn must happen first in the
    /// same state.
    /// </summary>
    private GameObject giantBulletReference;

    /// <summary>
    /// Toggled on every action event and sent to the animator bool of the same name, so the two
    /// animation variations alternate.
    /// </summary>
    private bool bulletHellVariation;

    public BossPinkAttack6(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bulletHellVariation = !bulletHellVariation; // before or after the change does not matter much
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);

        //move the axis object to the current position
        bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].transform.position = bossPink.aux.position;

        //shake camera
        bossPink.gameMaster.QueueShakeCamera(bossPinkData.bulletCastShakeIntensity, bossPinkData.bulletCastShakeDuration);

        //spawn bullet
        Vector3 positionTarget = bossPink.aux.position;
        // Angle from the aux point to the target in degrees; the constant converts radians from
        // Atan2. A target straight above gives 90.
        float angleValueFloat = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - positionTarget.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - positionTarget.x) * 57.2957795157f;

        BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.GiantBullet;
        
        // spawn a giant bullet that will photosynthetize more giant bullets
        if (numberOfAttacks > 1)
        {
            positionTarget = bossPink.aux.position;
            giantBulletReference = bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, positionTarget, Quaternion.Euler(0, 0, angleValueFloat));
        }
        // no more giant bullets to spawn, steal the ones that were already there so that they change direction
        else
        {
            // The angle is computed again from the same point, giving the same value as
            // angleValueFloat.
            giantBulletReference.GetComponent<BossPinkBasicBulletScript>().FireGiantBullet(Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - positionTarget.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - positionTarget.x) * 57.2957795157f);
        }
        
        // count it!
        lastAttackTime = Time.time;
        // With 2 attacks, the first event sees 2 and spawns, and the second sees 1 and fires.
        numberOfAttacks--;

        // leave at the end of the attack
        if (numberOfAttacks <= 0)
        {
            // Starts the teleport-in particles with a delay once no attacks remain.
            bossPink.InvokeTeleportInParticles(0.57f);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // whatever, just start this one with the first anim variation
        bulletHellVariation = false;
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);
        // The first action event toggles this back to false, so the first attack keeps the false
        // variation and the second uses true.
        bulletHellVariation = !bulletHellVariation;

        leftTeleportZone.Clear();
        rightTeleportZone.Clear();

        //teleport setup
        numberOfAttacks = 2;
        firstAttackDone = false;

        // The return value is not used; the position below is read from LastTeleportPosX after
        // this call.
        bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.minArenaTeleportX, bossPinkData.maxArenaTeleportX, bossPinkData.minTeleportDistanceFromPrevious, 0, 99, false);
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);

        bossPink.transform.position = new Vector3(bossPink.LastTeleportPosX, bossPinkData.teleportAirHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();
        // trail (disappear) particles
        bossPink.TeleportOutParticles();
    }

    public override void Exit()
    {
        base.Exit();

        bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Once all attacks are used, the state waits basicBulletDelayToExitState seconds from the
        // last attack before finishing and starting the cooldown.
        if (numberOfAttacks <= 0)
        {
            // leave normally
            if (Time.time >= lastAttackTime + bossPinkData.basicBulletDelayToExitState)
            {
                bossPink.Attack6CooldownStartTime = Time.time;
                isSkillDone = true;
            }
        }
        else
        {
            // multiple attack loop

            //first attack
            if (!firstAttackDone && Time.time >= startTime + bossPinkData.basicBulletDelayForFirstAttack)
            {
                firstAttackDone = true;
                bossPink.Anim.SetTrigger("trigger"); // attack
            }
            else if (firstAttackDone && Time.time >= lastAttackTime + bossPinkData.bulletHellTimeBetweenBulletsPerLv[DataSingleton.BossFightLevel - 1])
            {
                bossPink.Anim.SetTrigger("trigger"); // attack
                // Pushes the timer far ahead so the trigger is not set again each frame. The
                // action event then resets lastAttackTime to the actual attack time.
                lastAttackTime = Time.time + 9999;
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
