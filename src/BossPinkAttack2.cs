/*
 * Runs the tail whip attack. Enter sets the boss's damage, places it on the ground at
 * LastTeleportPosX facing the player, and plays the normal or buffed sound according to the fight
 * level. The animation's action event spawns a tail whip bullet in front of the boss, and the
 * finish event starts the attack's cooldown and ends the skill. CheckIfValidTeleportPosition asks
 * BossPink for a teleport x, using distance rules that depend on the level.
 */
using UnityEngine;

public class BossPinkAttack2 : BossPinkState
{
    public BossPinkAttack2(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {

    }


    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // The x offset is multiplied by FacingDirection so it mirrors with the boss. For example,
        // an offset x of 1.5 with FacingDirection -1 spawns the bullet 1.5 units to the left.
        var pos = new Vector2(bossPink.transform.position.x + (bossPinkData.buffTailWhipSpawnOffsets.x * bossPink.FacingDirection),
        bossPink.transform.position.y + bossPinkData.buffTailWhipSpawnOffsets.y);
        BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.BuffedTailWhip;
        bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, pos, Quaternion.Euler(0, bossPink.transform.rotation.eulerAngles.y, 0));

        // The camera shakes only at or above buffTailWhipMinLv.
        if (DataSingleton.BossFightLevel >= bossPinkData.buffTailWhipMinLv)
        {
            bossPink.gameMaster.QueueShakeCamera(bossPinkData.bulletCastShakeIntensity, bossPinkData.bulletCastShakeDuration, (int)GameMaster.SoundCategory.SFX);
        }


    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();


        // Stamps Attack2CooldownStartTime on the boss, then marks the skill done.
        bossPink.Attack2CooldownStartTime = Time.time;
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossPink.BossCurrentDamage = bossPinkData.tailWhipDamage;

        bossPink.transform.position = new Vector3(bossPink.LastTeleportPosX, bossPinkData.teleportGroundHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();

        bossPink.TeleportOutParticles();

        if (DataSingleton.BossFightLevel >= bossPinkData.buffTailWhipMinLv)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_TailWhip_Buffed, bossPink.transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_TailWhip, bossPink.transform.position);
        }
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
        // Below the buff level, the minimum and maximum distance from the target are both
        // tailWhipDistanceFromTargetX, which asks for that exact gap. From the buff level on, the
        // range is 0 to 99.
        if (DataSingleton.BossFightLevel < bossPinkData.buffTailWhipMinLv)
        {
            return bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.minArenaTeleportX,
            bossPinkData.maxArenaTeleportX, bossPinkData.minTeleportDistanceFromPrevious, bossPinkData.tailWhipDistanceFromTargetX, bossPinkData.tailWhipDistanceFromTargetX, true);
        }
        else
        {
            return bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.minArenaTeleportX,
            bossPinkData.maxArenaTeleportX, bossPinkData.minTeleportDistanceFromPrevious, 0, 99, true);
        }
    }



}
