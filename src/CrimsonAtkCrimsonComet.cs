/*
 * Runs the boss's comet attack as a state. Enter sets a comet count of one more than the current
 * health state. The first animation action makes the boss leap and become untouchable, and the
 * second parks the boss off screen and ranks spawn positions by distance to the player. From then
 * on LogicUpdate drops one pooled comet per cooldown at the ranked positions until the count runs
 * out. ReturnBossToArena is public and brings the boss back down, while Exit restarts the attack's
 * cooldown and tells the hub state to skip its teleport.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrimsonAtkCrimsonComet : BossCrimsonState
{
    /// <summary>
    /// Static, so the remaining comet count is shared by every instance; Enter sets it to health
    /// state plus one (state 2 gives 3 comets), and LogicUpdate counts it down to zero.
    /// </summary>
    public static int numberOfComets;

    private Vector2 targetPos = new Vector2(0, 0);
    private int counter;
    private bool startedToSpawnComets;
    private float lastCometSpawnTime;
    private List<int> nearestCometSpawnList;
    public static int bossCometNumber;

    public CrimsonAtkCrimsonComet(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }
    
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // First action trigger only: plays the jump feedback, makes the boss untouchable and turns
        // its player collider into a trigger, then returns before any comet setup.
        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeComet_Jump, bossCrimson.transform.position);
            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.crimsonCometJumpScreenShakeIntensity, bossCrimsonData.crimsonCometJumpScreenShakeDuration);
            
            bossCrimson.SetCanTakeHitToFalse();
            bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(true);
            counter++;
            return;
        }

        startedToSpawnComets = true;
        bossCrimson.RB.gravityScale = 0;
        bossCrimson.transform.position = new Vector2(0, 10);
        BossCrimsonBasicProjectileScript.cometCurrentNumber = 0;

        nearestCometSpawnList = new List<int>();

        var playerPositionX = GameMaster.CurrentTargetForEnemiesList[0].position.x;
        // The first two entries end up as the nearest and second-nearest spawn positions to the
        // player, and later entries keep no distance order. Example with player x 0 and positions
        // 5, -1, 3, 10: the list grows [0], then [1,0], then [1,2,0], then [1,2,3,0].
        for (int i = 0; i < bossCrimsonData.crimsonCometSpawnPositionsXArray.Length; i++)
        {
            if (nearestCometSpawnList.Count < 1 || Mathf.Abs(playerPositionX - bossCrimsonData.crimsonCometSpawnPositionsXArray[i]) < Mathf.Abs(playerPositionX - bossCrimsonData.crimsonCometSpawnPositionsXArray[nearestCometSpawnList[0]]))
            {
                nearestCometSpawnList.Insert(0, i);
                continue;
            }
            
            if (nearestCometSpawnList.Count < 2 || Mathf.Abs(playerPositionX - bossCrimsonData.crimsonCometSpawnPositionsXArray[i]) < Mathf.Abs(playerPositionX - bossCrimsonData.crimsonCometSpawnPositionsXArray[nearestCometSpawnList[1]]))
            {
                nearestCometSpawnList.Insert(1, i);
                continue;
            }

            // Reached only when the list already holds two entries, so index 2 is a valid insert
            // point.
            nearestCometSpawnList.Insert(2, i);
        }
        
        counter++;
    }
    
    public void ReturnBossToArena(float xPosition)
    {
        bossCrimson.transform.position = new Vector2(xPosition, bossCrimsonData.crimsonArenaFloorHeight);
        bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossCrimson.FacePlayer();
        bossCrimson.groundFireScript.Surge();
        bossCrimson.SetCanTakeHitToTrue();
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

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeComet_Start, bossCrimson.transform.position);
        
        bossCrimson.groundFireScript.Fade();
        lastCometSpawnTime = Time.time;
        startedToSpawnComets = false;
        counter = 0;
        numberOfComets = bossCrimson.CrimsonCurrentHealthState + 1;
        bossCrimson.FacePlayer();
    }

    public override void Exit()
    {
        bossCrimson.CrimsonCometCooldownStartTime = Time.time;
        BossCrimsonHubState.skipTeleport = true;
        bossCrimson.ResetGravity();
        bossCrimson.SetCanTakeHitToTrue();

        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Spawning waits for the second action trigger. Because lastCometSpawnTime starts at
        // Enter, the first comet can fire on the very next frame if a full cooldown has already
        // passed.
        if (startedToSpawnComets && numberOfComets > 0 && Time.time >= lastCometSpawnTime + bossCrimsonData.crimsonCometSpawnCooldown)
        {
            numberOfComets--;

            // The spawn x is chosen through the ranked list, indexed by the projectile script's
            // shared comet counter, which the second action trigger resets to 0.
            targetPos.Set(bossCrimsonData.crimsonCometSpawnPositionsXArray[nearestCometSpawnList[BossCrimsonBasicProjectileScript.cometCurrentNumber]], bossCrimsonData.crimsonCometSpawnDistanceHeight);
            // The projectile mode is a shared static, so it is set right before each pool
            // activation.
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.comet;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPos, Quaternion.Euler(0, 0, 0));

            lastCometSpawnTime = Time.time;
            
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeCometObj_Surge, bossCrimson.transform.position);
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
