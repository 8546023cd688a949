/*
 * Dung-throw attack, used by both the main boss and decoys. Enter sets the damage, faces the
 * player and starts the short cooldown stored on the main boss. The first animation action event
 * aims at the first enemy target, clamps the angle and spawns a trail at a point around aux. The
 * second action event spawns the projectile at that same point and angle, with a sound chosen by
 * isDecoy. The finish event ends the skill, and Exit restores gravity, starts this instance's
 * cooldown and removes any cloud platform.
 */
using UnityEngine;

public class BossPurpleAttack1 : BossPurpleState
{
    /// <summary>
    /// Projectile spawned by the latest throw; it can be read from outside but is only set here.
    /// </summary>
    public GameObject ProjectileReference { get; private set; }
    /// <summary>
    /// 0 before the aiming event and 1 afterwards, which selects the branch the action event runs.
    /// </summary>
    private int counter;
    private float angle;
    private bool shootingRight;
    private Vector2 shootPosition;

    public BossPurpleAttack1(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    /// <summary>
    /// Folds the aim angle into the right half-plane, clamps it to the data's min/max, then mirrors
    /// it back to the left for a left-facing throw. Example with limits [-20, 45], facing left and
    /// target at 150°: it folds to 30, stays 30 after the clamp, then mirrors back to 150. With a
    /// target at 170° it folds to 10 and ends at 170 again.
    /// </summary>
    private void ClampShootAngle()
    {
        int angleSign;

        if (angle < 0)
        {
            angleSign = -1;
        }
        else
        {
            angleSign = 1;
        }

        // Angles past vertical are mirrored across the vertical axis and keep their sign: 150
        // becomes 30, and -120 becomes -60.
        if (Mathf.Abs(angle) > 90)
        {
            angle = (180 - Mathf.Abs(angle)) * angleSign;
        }

        angle = Mathf.Clamp(angle, bossPurpleData.dungProjectileMinAngle, bossPurpleData.dungProjectileMaxAngle);

        // The mirror uses the sign taken before clamping.
        if (!shootingRight)
        {
            angle = (180 - Mathf.Abs(angle)) * angleSign;
        }
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            // Throw direction comes from facing, not from where the target is. A target behind the
            // boss still gets a throw toward the facing side, at the folded angle.
            if (bossPurple.FacingDirection == 1)
            {
                shootingRight = true;
            }
            else
            {
                shootingRight = false;
            }

            // Aims from aux to the first entry of CurrentTargetForEnemiesList; Atan2 gives degrees
            // in [-180, 180].
            angle = Mathf.Atan2(
                GameMaster.CurrentTargetForEnemiesList[0].position.y - bossPurple.aux.position.y,
                GameMaster.CurrentTargetForEnemiesList[0].position.x - bossPurple.aux.position.x
                ) * Mathf.Rad2Deg;

            ClampShootAngle();

            // The spawn point lies on a circle of radius dungProjectileSpawnDistanceFromAux around
            // aux, along the clamped angle, and the throw event uses it again.
            shootPosition.Set(
                bossPurple.aux.transform.position.x + (Mathf.Cos(angle * Mathf.Deg2Rad) * bossPurpleData.dungProjectileSpawnDistanceFromAux),
                bossPurple.aux.transform.position.y + (Mathf.Sin(angle * Mathf.Deg2Rad) * bossPurpleData.dungProjectileSpawnDistanceFromAux)
                );

            // Pool calls go through the main boss, so decoys draw from its pool.
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.dungProjectileTrail, shootPosition, Quaternion.Euler(0, 0, angle));
            counter++;
        }
        else
        {
            //throw dung
            ProjectileReference = BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.dungProjectileObj, shootPosition, Quaternion.Euler(0, 0, angle));
            if (!bossPurple.isDecoy)
            {
                AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDungThrow_Throw, bossPurple.transform.position);
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDecoyDungThrow_Throw, bossPurple.transform.position);
            }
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
        // BossCurrentDamage takes the projectile's value on entry; other attack states set their
        // own value.
        bossPurple.BossCurrentDamage = bossPurpleData.dungProjectileDamage;
        bossPurple.FacePlayer();
        counter = 0;
        // The short cooldown lives on the main boss, so a decoy's throw also restarts it; the
        // cooldown set in Exit belongs to this instance.
        BossPurple.mainBossPurple.Attack1ShortCooldownStartTime = Time.time;

        if (!bossPurple.isDecoy)
        {
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDungThrow_Start, bossPurple.transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDecoyDungThrow_Start, bossPurple.transform.position);
        }
    }

    public override void Exit()
    {
        base.Exit();
        bossPurple.RB.gravityScale = bossPurpleData.baseGravityScale;
        bossPurple.Attack1CooldownStartTime = Time.time;
        bossPurple.DeactivateCloudPlatformIfPossible();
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
    }
}
