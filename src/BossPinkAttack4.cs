/*
 * Runs the shuriken attack state. Enter puts the boss on the ground at a fixed x on the side of x
 * = 0 opposite the target. The animation action event shakes the camera and spawns one shuriken
 * bullet. The finish event starts the cooldown. CheckIfValidTeleportPosition computes the same
 * side to decide whether the attack may be chosen.
 */
using UnityEngine;

public class BossPinkAttack4 : BossPinkState
{
    public BossPinkAttack4(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossPink.gameMaster.QueueShakeCamera(bossPink.bossPinkData.shurikenCastShakeIntensityAndDuration.x, bossPink.bossPinkData.shurikenCastShakeIntensityAndDuration.y);

        BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.Shuriken_Default;
        // Spawns from the aux point, using the boss's y rotation as the bullet's z rotation so the
        // shot follows the facing.
        bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, bossPink.aux.position, Quaternion.Euler(0, 0, bossPink.transform.eulerAngles.y));
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        bossPink.Attack4CooldownStartTime = Time.time;
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // The boss is marked as grounded here, so the next teleport check compares against a
        // ground position.
        bossPink.LastTeleportWasGrounded = true;

        int repositionDirection;

        // A target at x > 0 sends the boss to the negative side. With shurikenPositionX 8 and the
        // target at x 3, the boss appears at x -8.
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > 0)
        {
            repositionDirection = -1;
        }
        else
        {
            repositionDirection = 1;
        }

        float workFloat = bossPinkData.shurikenPositionX * repositionDirection;

        // LastTeleportPosX is not updated here, unlike in the stomp and dash states.
        bossPink.transform.position = new Vector3(workFloat, bossPinkData.teleportGroundHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();
        // trail (disappear) particles
        bossPink.TeleportOutParticles();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_DoubleShuriken, bossPink.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    public bool CheckIfValidTeleportPosition()
    {
        int repositionDirection;

        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > 0)
        {
            repositionDirection = -1;
        }
        else
        {
            repositionDirection = 1;
        }

        // Allowed when the last teleport was in the air. Otherwise it is allowed when the new spot
        // is far enough from the last one. With a spot at -8, a last x of -6 and a minimum of 3,
        // the gap is 2 and the check fails.
        return !bossPink.LastTeleportWasGrounded || Mathf.Abs(bossPinkData.shurikenPositionX * repositionDirection - bossPink.LastTeleportPosX) >= bossPinkData.minTeleportDistanceFromPrevious;
    }
}
