/*
 * Releases a wave of pillars in the facing direction. Enter snapshots player health and starts an
 * anticipation period, and once pillarWaveBuildReleaseDelay passes after startTime, LogicUpdate
 * fires the release animation and sound. The first action event then measures the room to the wall
 * and sets numberOfPillars. LogicUpdate spawns one pillar per pillarWaveSpawnDelay, stepping the
 * spawn point forward, and AnimationFinishTrigger uses the health snapshot to choose between
 * resetting fury and counting a miss.
 */
using UnityEngine;

public class BossBrownAttack9 : BossBrownState
{
    private Vector2 workVector;

    private float lastPillarSpawnTime;
    private int numberOfPillars;
    private int counter;
    private bool isAntecipating;

    private int playerHealthBeforeAttack;

    

    public BossBrownAttack9(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Only the first action event does work; later ones just advance counter.
        if(counter == 0)
        {
            workVector.Set(bossBrown.transform.position.x + bossBrownData.pillarWaveSpawnDistanceFromBoss * bossBrown.FacingDirection, 6);
            // Pillar count is the ground distance along transform.right from height 6, plus
            // pillarWaveAddedDistanceToWall, divided by pillar spacing and truncated: 10 plus 2
            // over spacing 3 gives 4. A ray that hits nothing has distance 0, leaving only the
            // added distance.
            numberOfPillars = (int)((Physics2D.Raycast(workVector, bossBrown.transform.right, 99, bossBrownData.whatIsGround).distance + bossBrownData.pillarWaveAddedDistanceToWall) / bossBrownData.pillarWaveSpawnDistanceFromPillar);
            numberOfPillars = Mathf.Clamp(numberOfPillars, 0, bossBrownData.pillarWaveMaxNumber);
            // The height switches to the spawn height only after the ray is cast, so the raycast
            // origin and the spawn height differ.
            workVector.Set(workVector.x, bossBrownData.pillarWaveSpawnHeight);
            BossBrownAttack6.playerAlreadyTookDamageToSuperSlam = false;
            bossBrown.gameMaster.QueueShakeCamera(bossBrownData.seismicFirstShakeIntensity, bossBrownData.seismicFirstShakeDuration, 1);
        }

        counter += 1;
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

        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
        numberOfPillars = 0;
        isAntecipating = true;
        counter = 0;
        bossBrown.AddDelayToCastAttacks();
    }

    public override void Exit()
    {
        base.Exit();

        bossBrown.PillarWaveStartTime = Time.time;
        
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (numberOfPillars > 0)
        {
            // lastPillarSpawnTime is not reset in Enter, so the first pillar appears as soon as
            // the delay since the previous wave's last spawn has passed.
            if (Time.time >= lastPillarSpawnTime + bossBrownData.pillarWaveSpawnDelay)
            {
                numberOfPillars--;
                lastPillarSpawnTime = Time.time;
                BossBrownSlamPillarScript.superSlamPillar = false;
                bossBrown.ActivateObjectFromPool(bossBrownData.superSlamPillarObj, workVector, Quaternion.Euler(0, 0, Random.Range(-bossBrownData.pillarWaveSpawnMaxRotationZ, bossBrownData.pillarWaveSpawnMaxRotationZ)));
                // Each step moves the spawn point one pillar spacing in the facing direction and
                // reapplies the spawn height.
                workVector.Set(workVector.x + bossBrownData.pillarWaveSpawnDistanceFromPillar * bossBrown.FacingDirection, bossBrownData.pillarWaveSpawnHeight);
            }
        }

        if(isAntecipating)
        {
            if(Time.time >= startTime + bossBrownData.pillarWaveBuildReleaseDelay)
            {
                isAntecipating = false;
                bossBrown.Anim.SetTrigger("trigger");
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_BigBuild_Release, bossBrown.transform.position);
            }
        }


    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
