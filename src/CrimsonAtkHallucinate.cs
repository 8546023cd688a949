/*
 * Runs a scream attack that throws a projectile, then checks whether the player stands inside a
 * box in front of the boss to apply a slowing debuff. The first action event spawns the projectile
 * and later ones perform the debuff check. Whether the debuff landed decides the cooldown and the
 * hub's idle behaviour in `Exit`.
 */
using UnityEngine;

public class CrimsonAtkHallucinate : BossCrimsonState
{
    /// <summary>
    /// Static so the debuff visual spawned here, parented to the player, can be reached outside
    /// this state instance.
    /// </summary>
    public static GameObject hallucinateDebuffPlayerVFX;
    private int counter;
    private bool debuffHit;

    public CrimsonAtkHallucinate(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeHallucinate_Scream, bossCrimson.transform.position);
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.hallucinate;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, bossCrimson.transform.eulerAngles.y, 0f));

            counter++;
        }
        else
        {
            // Signed distance along the facing direction: positive is in front; e.g. boss at x 2
            // facing -1 and player at x -1 gives (-3)·(-1) = 3.
            float distance = (bossCrimson.Player.playerPositionVirtual.position.x - bossCrimson.transform.position.x) * bossCrimson.FacingDirection;

            // The debuff needs the player within the forward range, within the height limit and
            // not in the dash state; the camera shake below happens either way.
            if (distance >= bossCrimsonData.hallucinateMaxBackDistanceForDebuff
                && distance <= bossCrimsonData.hallucinateMaximumDistanceForDebuff
                && Mathf.Abs(bossCrimson.transform.position.y - bossCrimson.Player.playerPositionVirtual.position.y) <= bossCrimsonData.hallucinateMaximumHeightForDebuff
                && bossCrimson.Player.StateMachine.CurrentState != bossCrimson.Player.DashState)
            {
                hallucinateDebuffPlayerVFX = bossCrimson.ActivateObjectFromPool(true, bossCrimsonData.hallucinateDebuffPlayerVFX, bossCrimson.Player.playerPositionVirtual.position, Quaternion.Euler(0f, 0f, 0f), bossCrimson.Player.playerPositionVirtual);

                bossCrimson.GameMaster.SlowGameTimeScaleForDuration(bossCrimsonData.hallucinateEffectFreezeTimeMultiplier, bossCrimsonData.hallucinateEffectFreezeTimeDuration);

                bossCrimson.HallucinateIsActive = true;
                bossCrimson.HallucinateDebuffStartTime = Time.time;
                bossCrimson.Player.ChangePlayerGlobalSpeedTo(bossCrimsonData.hallucinatePlayerSpeedScale);
                debuffHit = true;
            }

            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.hallucinateShakeIntensity, bossCrimsonData.hallucinateShakeDuration);
        }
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
        CrimsonTeleportState.scorchingDashTeleport = false;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeHallucinate_Start, bossCrimson.transform.position);
        bossCrimson.FacePlayer();
        counter = 0;
        debuffHit = false;
    }

    public override void Exit()
    {
        base.Exit();

        // The hub skips its idle time only while the hallucinate effect is active.
        BossCrimsonHubState.ignoreIdleTime = bossCrimson.HallucinateIsActive;

        if (debuffHit)
        {
            bossCrimson.AddDelayToDebuffs();
            bossCrimson.HallucinateCooldownStartTime = Time.time;
        }
        else
        {
            // A miss backdates the cooldown start by half of this level's cooldown; with an entry
            // of 10 the stored time is `Time.time` - 5. The array is indexed by fight level minus
            // one, so level 1 reads index 0.
            bossCrimson.HallucinateCooldownStartTime = Time.time - bossCrimsonData.hallucinateCooldownArray[DataSingleton.BossFightLevel - 1] * 0.5f;
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
