/*
 * Places a pushing stone when the action trigger fires. It picks a preferred X behind the current
 * enemy target, or behind the boss when the wall on that side is too close, then clamps that X to
 * the floor span inset from both walls. With one stone already active, the span is split into
 * zones that keep a minimum gap from that stone, and the zone whose edge is nearest the preferred
 * X is used. CheckIfValidPushingStonePos runs the same zone test ahead of time, and Exit stamps
 * the stone time and can pull the monolith cooldown forward.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBrownAttack3 : BossBrownState
{
    private Vector2 workVector;
    private float posLeft, posRight;
    private float zoneMin, zoneMax;
    private Vector3 targetPos;
    private float targetPosX;
    /// <summary>
    /// Reused buffer of (min, max) X ranges. It is cleared before each rebuild, so zones from an
    /// earlier call never carry over.
    /// </summary>
    private List<Vector2> possibleZones = new List<Vector2>();
    public BossBrownAttack3(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        float distanceLeft = bossBrown.CheckDistanceToWallLeft();
        float distanceRight = bossBrown.CheckDistanceToWallRight();
        float distanceTarget = GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x);

        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > bossBrown.transform.position.x)
        {
            // Going behind the target needs room for the distance to the target, the offset past
            // it and a margin to the wall. Without that room, the stone goes behind the boss on
            // the far side.
            if (distanceRight >= distanceTarget + bossBrownData.pushingStoneBehindTargetDistance + bossBrownData.pushingStoneBehindTargetMinWallDistance)
            {
                targetPosX = GameMaster.CurrentTargetForEnemiesList[0].position.x + bossBrownData.pushingStoneBehindTargetDistance;
            }
            else
            {
                targetPosX = bossBrown.transform.position.x - bossBrownData.pushingStoneBehindBossDistance;
            }
        }
        else
        {
            if (distanceLeft >= distanceTarget + bossBrownData.pushingStoneBehindTargetDistance + bossBrownData.pushingStoneBehindTargetMinWallDistance)
            {
                targetPosX = GameMaster.CurrentTargetForEnemiesList[0].position.x - bossBrownData.pushingStoneBehindTargetDistance;
            }
            else
            {
                targetPosX = bossBrown.transform.position.x + bossBrownData.pushingStoneBehindBossDistance;
            }
        }
        // Usable floor span: wall positions are derived from the boss's X and its wall distances,
        // and each is pulled in by the minimum wall distance.
        posLeft = bossBrown.transform.position.x - distanceLeft + bossBrownData.pushingStoneMinDistanceFromWalls;
        posRight = bossBrown.transform.position.x + distanceRight - bossBrownData.pushingStoneMinDistanceFromWalls;
        if (bossBrown.ActivePushingStones.Count == 1)
        {
            possibleZones.Clear();
            zoneMin = posLeft;
            zoneMax = bossBrown.ActivePushingStones[0].transform.position.x - bossBrownData.pushingStoneMinDistanceFromOthers;
            if (zoneMax > zoneMin)
            {
                workVector.Set(zoneMin, zoneMax);
                possibleZones.Add(workVector);
            }
            zoneMin = bossBrown.ActivePushingStones[0].transform.position.x + bossBrownData.pushingStoneMinDistanceFromOthers;
            zoneMax = posRight;
            if (zoneMax > zoneMin)
            {
                workVector.Set(zoneMin, zoneMax);
                possibleZones.Add(workVector);
            }
            // Keeps the first zone, then switches to a later zone only if its nearest edge is
            // closer to the preferred X. Example: boss at 0 with walls 10 away and a wall margin
            // of 1 gives -9..9. A stone at 2 with a gap of 3 gives zones (-9,-1) and (5,9).
            // Preferred X 3 is 4 from -1 and 2 from 5, so (5,9) wins and the clamp gives 5.
            Vector2 pos = Vector2.zero;
            for (int i = 0; i < possibleZones.Count; i++)
            {
                if (i == 0)
                {
                    pos = possibleZones[i];
                }
                else
                {
                    if (possibleZones[i].x > pos.y)
                    {
                        if (Mathf.Abs(pos.y - targetPosX) > Mathf.Abs(possibleZones[i].x - targetPosX))
                        {
                            pos = possibleZones[i];
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(possibleZones[i].y - targetPosX) < Mathf.Abs(pos.x - targetPosX))
                        {
                            pos = possibleZones[i];
                        }
                    }
                }
            }

            targetPosX = Mathf.Clamp(targetPosX, pos.x, pos.y);
        }
        else
        {
            workVector.Set(posLeft, posRight);
            targetPosX = Mathf.Clamp(targetPosX, posLeft, posRight);
        }

        targetPos = new Vector3(targetPosX, bossBrownData.pushingStoneSpawnHeight, 0f);

        bossBrown.ActivateObjectFromPool(bossBrownData.pushingStoneObj, targetPos, Quaternion.Euler(0, 0, 0));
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
        bossBrown.AddDelayToCastAttacks();
    }

    public override void Exit()
    {
        base.Exit();
        BossBrownHubState.skipIdleTime = true;
        bossBrown.PushingStoneStartTime = Time.time;
        if (bossBrown.CheckMonolithCooldown())
        {
            // Setting the start to now minus this level's cooldown plus the minimum delay puts
            // start plus cooldown at now plus the minimum delay. The array is indexed by fight
            // level minus one.
            bossBrown.MonolithStartTime = Time.time - bossBrownData.bossBrownAtk5CooldownArray[DataSingleton.BossFightLevel - 1] + bossBrownData.pushingStoneMonolithMinDelay;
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

    /// <summary>
    /// Returns false with two or more stones and true with none. With one stone it returns true
    /// only if at least one zone on either side of it has positive width. It also overwrites the
    /// zone fields as it goes.
    /// </summary>
    public bool CheckIfValidPushingStonePos()
    {
        if (bossBrown.ActivePushingStones.Count >= 2) return false;
        if (bossBrown.ActivePushingStones.Count == 1)
        {
            possibleZones.Clear();
            posLeft = bossBrown.transform.position.x - bossBrown.CheckDistanceToWallLeft() + bossBrownData.pushingStoneMinDistanceFromWalls;
            posRight = bossBrown.transform.position.x + bossBrown.CheckDistanceToWallRight() - bossBrownData.pushingStoneMinDistanceFromWalls;
            zoneMin = posLeft;
            zoneMax = bossBrown.ActivePushingStones[0].transform.position.x - bossBrownData.pushingStoneMinDistanceFromOthers;
            if(zoneMax > zoneMin)
            {
                workVector.Set(zoneMin, zoneMax);
                possibleZones.Add(workVector);
            }
            zoneMin = bossBrown.ActivePushingStones[0].transform.position.x + bossBrownData.pushingStoneMinDistanceFromOthers;
            zoneMax = posRight;
            if (zoneMax > zoneMin)
            {
                workVector.Set(zoneMin, zoneMax);
                possibleZones.Add(workVector);
            }

            if (possibleZones.Count <= 0) return false;
            return true;
        }
        return true;
    }
}
