/*
 * Handles the boss's death state. The first death is a fake one: animation events start the music,
 * then begin regenerating health, and the finish event restores full health, resets cooldowns and
 * re-enables the collider. When PinkDiedOnceAlready is already set, only the shared Enter and Exit
 * steps shown here run. Exit makes the boss hittable again and switches on the petal and bar fire
 * objects.
 */
using UnityEngine;

public class BossPinkDeathState : BossPinkState
{
    bool isRegeneratingHealth;
    /// <summary>
    /// Action event step: 0 starts the music and 1 starts regeneration. It is incremented on every
    /// event.
    /// </summary>
    int counter;

    public BossPinkDeathState(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        
        // The steps only run on the first death.
        if (!bossPink.PinkDiedOnceAlready)
        {
            if(counter == 0)
            {
                if (Object.FindObjectOfType<MusicManagerScript>() != null)
                {
                    Object.FindObjectOfType<MusicManagerScript>().StartMusic();
                }
            }
            else if(counter == 1)
            {
                isRegeneratingHealth = true;
                bossPink.hudBarCatEyesLightObj.SetActive(true);
            }
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!bossPink.PinkDiedOnceAlready)
        {
            isSkillDone = true;
            bossPink.PinkDiedOnceAlready = true;
            // Backdating by 99 seconds makes the dash attack's cooldown look long finished.
            bossPink.Attack5CooldownStartTime = Time.time - 99;
            // Offsets the start time so that the elapsed time equals the cooldown after
            // catFirstDelay seconds. With a cooldown of 10, a delay of 3 and a time of 50, the
            // start is 43, and 10 seconds have elapsed at time 53.
            bossPink.Attack1CooldownStartTime = Time.time - bossPinkData.bossPinkAtk1CooldownArray[DataSingleton.BossFightLevel-1] + bossPinkData.catFirstDelay;
            BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;

            float tempFloat = 1;
            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
                tempFloat = bossPink.Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];

            // Health grows linearly with level. A base of 100, an increase of 0.5 and level 2 give
            // 100 + 100 * 0.5 * 2 = 200, before the hard mode multiplier.
            BossBarScript.BossMaxHealth = (bossPinkData.bossBaseHP + bossPinkData.bossBaseHP * bossPinkData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel) * tempFloat;
            // Adds a full bar of health, so any health that was missing is restored.
            bossPink.ChangeHealth(BossBarScript.BossMaxHealth);
            
            isRegeneratingHealth = false;
            bossPink.BossCollider.enabled = true;
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // The boss cannot be hit while in this state; Exit turns hitting back on.
        bossPink.CanTakeHit = false;
        isRegeneratingHealth = false;
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);

        if (!bossPink.PinkDiedOnceAlready)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_fakeDeath, bossPink.transform.position);
            bossPink.BossCollider.enabled = false;
        }
    }

    public override void Exit()
    {
        base.Exit();

        bossPink.CanTakeHit = true;

        bossPink.emanatingPetalsObj.SetActive(true);
        bossPink.pinkBarFireObj.SetActive(true);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (isRegeneratingHealth)
        {
            // Regenerates rate times max health per second. With a rate of 0.2, an empty bar fills
            // in 5 seconds.
            bossPink.ChangeHealth(Time.deltaTime * bossPinkData.firstDeathHealthRegenerationRate * BossBarScript.BossMaxHealth);
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
