/*
 * Barrel transformation: Enter freezes the boss in place facing the player and turns its player
 * collider into a trigger. The first action event moves the added sprite to the Player sorting
 * layer, turns off hits and spawns a barrel from the main boss's pool at aux. The second action
 * event hands this boss object to PurpleDecoyScript.ReturnDecoyToPool. The finish event marks the
 * skill done.
 */
using DG.Tweening;
using UnityEngine;

public class BossPurpleAttack3 : BossPurpleState
{
    private int counter;

    public BossPurpleAttack3(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            bossPurple.AddedSpriteRenderer.sortingLayerName = "Player";
            bossPurple.AddedSpriteRenderer.sortingOrder = 52;
            bossPurple.CanTakeHit = false;
            // The barrel takes only the boss's Y rotation, so it faces the same way as the boss.
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.purpleBarrelObj, bossPurple.aux.position, Quaternion.Euler(0, bossPurple.transform.rotation.eulerAngles.y, 0));
            counter++;
        }
        else
        {
            PurpleDecoyScript.ReturnDecoyToPool(bossPurple);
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
        counter = 0;
        bossPurple.FacePlayer();
        bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);
        bossPurple.RB.gravityScale = 0;
        bossPurple.SetVelocityZero();
        bossPurple.KillCurrentTweenIfNotNull();
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBarrelTransform_Start, bossPurple.transform.position);
    }
    public override void Exit()
    {
        base.Exit();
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
