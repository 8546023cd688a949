/*
 * Runs the retaliate skill. Enter turns off gravity, faces the player toward the input and resets
 * the counter. The first AnimationTrigger stops floating, makes the player unhittable and spawns a
 * pooled projectile. Later triggers make the player hittable again. AnimationFinishTrigger ends
 * the skill, and Exit restores hits and gravity and clears the movement boost.
 */
using UnityEngine;

public class PlayerRetaliateState : PlayerSkillState
{
    public static int numberOfRetaliateProjectilesToActivate;

    private bool isFloating;
    private float curveTime;
    private int counter= 0;

    public PlayerRetaliateState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
        
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // Only the first trigger spawns a projectile, because the counter stops at 1.
        if (counter == 0)
        {
            isFloating = false;

            Vector2 position = Vector2.zero;
            // ScreenToWorldPoint of the zero screen point is the bottom-left corner of the view.
            // Only its y is used, so the projectile spawns below the player at the bottom edge of
            // the screen.
            position.Set(player.transform.position.x, Camera.main.ScreenToWorldPoint(Vector3.zero).y);
            player.SetCanTakeHitTo(false);

            player.ActivateObjectFromPool(playerData.playerRetaliationData.retaliateProjectileObj, position, Quaternion.Euler(0, 0, 0)); 
            counter++;
        }
        else
        {
            player.SetCanTakeHitTo(true);
        }
    }   

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        isFloating = true;
        player.CheckIfShouldFlip(player.Xinput);
        player.rb.gravityScale = 0f;
        counter = 0;
        curveTime = 0;
    }

    public override void Exit()
    {
        base.Exit();
        player.SetBasicMovementBoostTo(false);
        player.SetCanTakeHitTo(true);
        player.GravityReset();
    }

  

    public override void LogicUpdate()
    {
        base.LogicUpdate();

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // While floating, velocity is left untouched and only curveTime advances. After the first
        // trigger, velocity is zeroed every step.
        if (isFloating)
            curveTime += Time.deltaTime;
        else
        {
            player.SetVelocityZero();
        }
    }



}
