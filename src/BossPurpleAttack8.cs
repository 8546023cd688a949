/*
 * Runs the elephant gun attack as a sequence of steps, one per animation action event, counted by
 * counter. Enter resets counter and the interrupt and push flags and sets the boss damage. Each
 * later event advances the sequence from the push effect through the hitbox and punch to the
 * camera shake. While the state runs, the cooldown start keeps moving to the current time. Exit
 * then places it by whether the attack landed, finished or was dodged.
 */
using UnityEngine;
public class BossPurpleAttack8 : BossPurpleState
{
    /// <summary>
    /// Number of action events handled since Enter; 0 to 4 pick a step, and any higher value does
    /// nothing.
    /// </summary>
    private int counter;


    public BossPurpleAttack8(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    /// <summary>
    /// Becomes true only from the second action event until Exit.
    /// </summary>
    public bool ElephantGunCanBeInterrupted { get; set; }
    /// <summary>
    /// True from Enter until the second action event or Exit.
    /// </summary>
    public bool ElephantGunPush { get; private set; }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            // The rotation keeps only the boss's Y angle, so the effect follows the boss's facing.
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.elephantGunPushParticles, bossPurple.transform.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
        }
        else if (counter == 1)
        {
            ElephantGunCanBeInterrupted = true;
            ElephantGunPush = false;
            // The hitbox opens on the same event that makes the attack interruptible, after the
            // boss turns to face the player.
            bossPurple.NewAttackWithHitbox = true;
            bossPurple.FacePlayer();
        }
        else if (counter == 2)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleElephantGun_Punch, bossPurple.aux.position);
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.elephantGunWindParticles, bossPurple.transform.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
        }
        else if (counter == 3)
            BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(bossPurpleData.elephantGunScreenShakeIntensityAndDuration.x, bossPurpleData.elephantGunScreenShakeIntensityAndDuration.y, 1);
        else if (counter == 4)
            bossPurple.Anim.SetTrigger("trigger");


        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
        // The cooldown starts when the animation ends, and Exit sets it again with isSkillDone
        // already true.
        BossPurple.mainBossPurple.Attack8CooldownStartTime = Time.time;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();


        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleElephantGun_Start, bossPurple.aux.position);

        ElephantGunCanBeInterrupted = false;
        BossPurpleHitboxScript.hitElephantGun = false;
        bossPurple.BossCurrentDamage = bossPurpleData.elephantGunDamage;
        ElephantGunPush = true;
        counter = 0;
    }

    public override void Exit()
    {
        base.Exit();
        //If got "hit", begin cooldown    
        if (BossPurpleHitboxScript.hitElephantGun || isSkillDone)
        {
            // A full cooldown starts now.
            BossPurple.mainBossPurple.Attack8CooldownStartTime = Time.time;
        }
        else
        { //Got interrupted by dodging: only the shorter interrupted cooldown remains
            // BossFightLevel 1 reads index 0. The start time is moved back by the level cooldown
            // minus the interrupted one. With 10 and 3, start = now − 7, so 7 of the 10 seconds
            // already count as elapsed.
            BossPurple.mainBossPurple.Attack8CooldownStartTime = Time.time - bossPurpleData.bossPurpleAtk8CooldownArray[DataSingleton.BossFightLevel - 1] + bossPurpleData.elephantGunInterruptedCooldown;
        }
        ElephantGunPush = false;
        ElephantGunCanBeInterrupted = false;
        bossPurple.ResetGravity();

        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!isExitingState)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();

            // Moved forward every frame, so no cooldown time passes while the attack is running.
            BossPurple.mainBossPurple.Attack8CooldownStartTime = Time.time;
        }

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Called on every physics step, so the boss stays in place for the whole attack.
        bossPurple.SetVelocityZero();
    }

}
