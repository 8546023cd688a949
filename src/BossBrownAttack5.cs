/*
 * Summons a monolith. CheckIfCanPlaceMonolith sets the allowed X range on the target's side of the
 * boss. The first action trigger spawns the monolith inside that range near the target, and
 * LogicUpdate fires the animator trigger after a fixed delay. The second action trigger plays the
 * release sound and tells the spawned monolith to animate. The finish trigger compares player
 * health with the Enter snapshot to reset fury or add a miss stack.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class BossBrownAttack5 : BossBrownState
{
    private int counter;
    private GameObject monolithRef;
    private int playerHealthBeforeAttack;
    private float antecipationTime;
    private bool isAntecipating;
    /// <summary>
    /// Spawn range written by CheckIfCanPlaceMonolith and read by the first action trigger, so that
    /// check must run before the attack for the range to match the boss's current position.
    /// </summary>
    private float minX, maxX;
    public BossBrownAttack5(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            // Target X plus the backwards offset in the facing direction plus a random spread,
            // clamped to the range. Example: target at 4, offset 2, facing 1 and random 0.5 give
            // 6.5, which is then clamped to minX..maxX.
            float posX = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + bossBrownData.monolithSpawnBackwardsOffsetX * bossBrown.FacingDirection +
                Random.Range(-bossBrownData.monolithMaxRandomDistanceX, bossBrownData.monolithMaxRandomDistanceX), minX, maxX);
            Vector3 aux = new Vector3(posX, bossBrownData.monolithSpawnHeight, 0);
            monolithRef = bossBrown.ActivateObjectFromPool(bossBrownData.monolithObj, aux, Quaternion.Euler(0, 0, 0));
            antecipationTime = Time.time;
            isAntecipating = true;
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_BigBuild_Release, bossBrown.transform.position);
            
            // Drives the monolith only when it carries a BossBrownMonolithScript.
            if(monolithRef.GetComponent<BossBrownMonolithScript>() != null)
            {
                monolithRef.GetComponent<BossBrownMonolithScript>().SetAnimTrigger();
            }

        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        
        if (bossBrown.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforeAttack)
        {
            bossBrown.ResetFury(true);
        }
        else
        {
            bossBrown.IncreaseFuryStacksMissedAttack();
        }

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
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
        isAntecipating = false;
        bossBrown.AddDelayToCastAttacks();
    }

    public override void Exit()
    {
        base.Exit();
        bossBrown.MonolithStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if(isAntecipating)
        {
            if(Time.time >=  antecipationTime + bossBrownData.monolithReleaseDelay)
            {
                isAntecipating = false;
                bossBrown.Anim.SetTrigger("trigger");
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }


    public bool CheckIfCanPlaceMonolith()
    {
        // When the boss is right of the target, the range runs from the left wall plus the margin
        // to the boss minus the margin; otherwise it is mirrored. An empty range returns false.
        if (bossBrown.transform.position.x > GameMaster.CurrentTargetForEnemiesList[0].position.x)
        {
            minX = bossBrown.transform.position.x - bossBrown.CheckDistanceToWallLeft() + bossBrownData.monolithMinDistanceFromWallOrBoss;
            maxX = bossBrown.transform.position.x - bossBrownData.monolithMinDistanceFromWallOrBoss;
        }
        else
        {
            minX = bossBrown.transform.position.x + bossBrownData.monolithMinDistanceFromWallOrBoss;
            maxX = bossBrown.transform.position.x + bossBrown.CheckDistanceToWallRight() - bossBrownData.monolithMinDistanceFromWallOrBoss;
        }
        if (minX > maxX) return false;
        return true;
    }
}
