/*
 * Trap attack. The first action trigger only plays the flight sound. Every later trigger tries to
 * spend the boss's stored trap count, spawning one trap and one set of feathers per trap. Exit
 * adds delay to utility attacks and starts the trap cooldown.
 */
using DG.Tweening;
using UnityEngine;

public class BossCyanAttack4 : BossCyanState
{
    int counter;

    public BossCyanAttack4(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            //Cria a cegonha no lugar da rajada
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanDove_Fly, bossCyan.transform.position);
        }
        else
        {
            //Spawna os Traps
            for (int i = bossCyan.CurrentStoredTrapCount, j = 0; j < i; j++)
            {
                // The first trap always spawns; each later one spawns only when the hub state's
                // check returns true.
                if(j == 0 || (j != 0 && bossCyan.BossCyanHubState.CheckIfThereIsValidTrapPositionAndSetIt()))
                {
                    CreateDove();

                    // Stops early once the spawned trap list reaches the maximum from the data.
                    if (bossCyan.cyanSpawnedTrapList.Count >= bossCyanData.trapMaxSpawned)
                    {
                        break;
                    }                        
                }                
            }
            
        }

        // Raised on every trigger, so only the first trigger reaches the sound branch.
        counter++;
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
        counter = 0;
    }

    public override void Exit()
    {
        base.Exit();
        bossCyan.AddDelayToUtilityAttacks();
        bossCyan.TrapCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    public void CreateDove()
    {
        // Each dove spends one stored trap, and the feathers spawn at the same aux point with
        // teleport set to false.
        bossCyan.CurrentStoredTrapCount--;
        bossCyan.ActivateObjectFromPool(bossCyanData.cyanExplodingTrapObject, bossCyan.aux.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));

        CyanFeatherPrefabsScript.teleport = false;
        bossCyan.ActivateObjectFromPool(bossCyanData.featherPrefabs, bossCyan.aux.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));

    }
}
