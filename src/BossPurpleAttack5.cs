/*
 * Throws a random number of bombs, one per animation action event, at landing points picked from
 * where the current target stands. Enter faces the player and picks the count. Each throw chooses
 * a landing height from the target's height band and horizontal position, scatters x around the
 * target, clamps the point into the bomb bounds and publishes it through a static field before
 * spawning the bomb. Once the count reaches zero, LogicUpdate fires the animator trigger and
 * resets the animation speed, and the animation's finish event ends the skill.
 */
using DG.Tweening;
using UnityEngine;

public class BossPurpleAttack5 : BossPurpleState
{
    /// <summary>
    /// True from the first throw until the bomb count reaches zero; it gates both the per-level
    /// speed change and the end check.
    /// </summary>
    private bool startedToThrowBombs;
    private Vector2 position;
    private int numberOfBombs;
    public BossPurpleAttack5(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (!startedToThrowBombs)
        {
            // The animation speed is changed only on the first throw of a run.
            bossPurple.Anim.speed = bossPurpleData.bombsAnimationSpeedPerLv[DataSingleton.BossFightLevel - 1];
        }
        startedToThrowBombs = true;

        float yValue = GameMaster.CurrentTargetForEnemiesList[0].position.y;
        // player está nas plataformas de baixo (bomba no chão)
        float yNew;
        // Height bands: up to the lower platforms the bomb lands on the floor. Up to the upper
        // platforms it lands on the middle platform or the lower ones. Above that it lands on the
        // middle platform or the upper ones.
        if (yValue <= bossPurpleData.bombsLowerPlatformsHeight)
        {
            yNew = bossPurpleData.bombsFloorHeight;
        }
        // player acima das plataformas de baixo
        else if (yValue <= bossPurpleData.bombsUpperPlatformsHeight)
        {
            //dentro do eixo x da plataforma do meio
            if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x) <= bossPurpleData.bombsPlatformsLength * 0.5f)
            {
                yNew = bossPurpleData.bombsMiddlePlatformHeight;
            }
            // fora do eixo x da plataforma do meio
            else
            {
                yNew = bossPurpleData.bombsLowerPlatformsHeight;
            }
        }
        // player acima das plataformas de cima
        else
        {
            // bomba em cima da plataforma do meio
            if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x) <= bossPurpleData.bombsPlatformsLength * 0.5f)
            {
                yNew = bossPurpleData.bombsMiddlePlatformHeight;
            }
            // bomba em cima da plataforma de cima
            else
            {
                yNew = bossPurpleData.bombsUpperPlatformsHeight;
            }
        }

        // points the bomb randomly between the target and a random point within the max allowed distance on the x axis
        position.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x * (1f + UnityEngine.Random.Range(-bossPurpleData.bombsMaxRandomDistanceMultiplierFromTargetX, bossPurpleData.bombsMaxRandomDistanceMultiplierFromTargetX)), yNew);

        // The scatter scales the target's x. Example: x = 4 with a multiplier of 0.25 gives x
        // between 3 and 5, and a target near x = 0 gets almost no scatter. The clamped point is
        // stored in the static target before the bomb is spawned.
        PurpleBombScript.currentPurpleBombTarget = ReturnVectorInsideBombsBounds(position);
        // The bomb takes the boss's y rotation, so it is thrown in the direction the boss faces.
        bossPurple.ActivateObjectFromPool(bossPurpleData.bombsObj, bossPurple.aux.position, Quaternion.Euler(0, bossPurple.transform.rotation.eulerAngles.y, 0));
        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleBombs_Throw, bossPurple.transform.position);
        numberOfBombs--;

    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // The skill ends when the animation finishes, not when the count runs out.
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        startedToThrowBombs = false;
        bossPurple.FacePlayer();
        // Integer Random.Range excludes its upper bound, so the +1 makes the maximum reachable.
        numberOfBombs = UnityEngine.Random.Range(bossPurpleData.bombsMinimumNumber, bossPurpleData.bombsMaximumNumber + 1);
        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleBombs_Start, bossPurple.transform.position);
    }

    public override void Exit()
    {
        base.Exit();
        // Restores normal animation speed even if the state is left before every bomb was thrown.
        bossPurple.Anim.speed = 1f;
        bossPurple.RB.gravityScale = bossPurpleData.baseGravityScale;
        bossPurple.Attack5CooldownStartTime = Time.time;
        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        bossPurple.FacePlayer();

        if (startedToThrowBombs)
        {
            // Uses ≤ 0, so a count already at or below zero after the first throw also triggers
            // the wind-down.
            if (numberOfBombs <= 0)
            {
                bossPurple.Anim.SetTrigger("trigger");
                startedToThrowBombs = false;
                bossPurple.Anim.speed = 1f;
            }
        }

        if (!isExitingState)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }

    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    private Vector2 ReturnVectorInsideBombsBounds(Vector2 vector)
    {
        // Each axis is clamped on its own; the vector is a copy, so the caller's value is
        // unchanged.
        vector.Set(Mathf.Clamp(vector.x, bossPurpleData.bombsBoundsMinWidth, bossPurpleData.bombsBoundsMaxWidth), Mathf.Clamp(vector.y, bossPurpleData.bombsBoundsMinHeight, bossPurpleData.bombsBoundsMaxHeight));
        return vector;
    }
}
