/*
 * Runs the collapse attack as three animation action events counted from Enter. The first plays a
 * start sound and sets the shared water state to FeetWater, and the second plays a clap sound. The
 * third stuns and knocks back the player unless they are dashing, removes the player's decoy,
 * triggers the spike animation on a water object, and starts collapse projectile spawning with
 * camera shake, wind and roof effects. Physics holds the boss still, and Exit sends the out
 * trigger and starts the cooldown only if the third event was reached.
 */
using UnityEngine;

public class BossOrangeAttack4 : BossOrangeState
{
    /// <summary>
    /// This records whether the third action event ran, so Exit starts the cooldown only for a
    /// collapse that actually began spawning.
    /// </summary>
    private bool startedCollapseSpawn;

    private int counter;

    public Vector2 CollapseHitShieldPosition { get => collapseHitShieldPosition; set => collapseHitShieldPosition = value; }
    Vector2 collapseHitShieldPosition;

    public BossOrangeAttack4(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            counter++;

            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeCollapse_Start, this.bossOrange.transform.position);

            // Only the shared state is set here; the next water object enabled reads it in
            // OnEnable.
            OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.FeetWater;
        }
        else if (counter == 1)
        {
            counter++;

            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeCollapse_Clap, this.bossOrange.transform.position);
        }
        else if (counter == 2)
        {
            counter++;

            // A player in DashState is exempt from the stun and knockback, but still loses the
            // decoy below.
            if (this.bossOrange.Player.StateMachine.CurrentState != this.bossOrange.Player.DashState)
            {
                int direction;
                // The knockback pushes away from the boss. For example, player x 12 and boss x 10
                // give 1, to the right; equal x gives -1.
                if (this.bossOrange.Player.playerPositionVirtual.position.x > this.bossOrange.transform.position.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                // Horizontal velocity is zeroed and y is clamped to at most 0. For example, -3
                // stays -3 and +4 becomes 0, which cancels upward motion but keeps a fall.
                this.bossOrange.Player.SetVelocityXAndY(0f, Mathf.Clamp(this.bossOrange.Player.rb.velocity.y, -99f, 0f));
                this.bossOrange.Player.StartPlayerStun(bossOrangeData.collapseClapStunDuration);
                this.bossOrange.Player.StartVariableKnockback(5f, Vector2.right, direction, bossOrangeData.collapseClapStunDuration, null);
                this.bossOrange.Player.InputHandler.ResetCurrentChargeTime();
            }

            this.bossOrange.Player.KillPlayerDecoyIfPossible();

            // FindObjectOfType acts on whichever active water object Unity returns first; the null
            // check skips the trigger when none is active.
            if (UnityEngine.Object.FindObjectOfType<OrangeWaterObjScript>() != null)
            {
                UnityEngine.Object.FindObjectOfType<OrangeWaterObjScript>().ActivateCollapseWaterObjSpikeTrigger();
            }

            this.bossOrange.LastBasicRainTime = Time.time + 1f;
            // CollapseStartTime and IsSpawningCollapseProjectiles start the collapse spawning; the
            // flag also blocks the extra rocks in the stomp and shield press.
            this.bossOrange.CollapseStartTime = Time.time;
            this.bossOrange.IsSpawningCollapseProjectiles = true;
            this.startedCollapseSpawn = true;

            this.bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.orangeCollapseClapScreenShakeIntensity, bossOrangeData.orangeCollapseClapScreenShakeDuration, 2);

            // The wind is instantiated, not pooled, with a random z rotation from 0 to 359 because
            // the int overload of Random.Range excludes its maximum.
            GameObject.Instantiate(bossOrangeData.orangeCollapseClapWind, this.bossOrange.aux.transform.position, Quaternion.Euler(0f, 0f, Random.Range(0, 360)));

            this.bossOrange.ActivateRoofDustParticles();
            this.bossOrange.ActivateRoofRockParticles();
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        if (!this.isExitingState)
        {
            this.bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
        }
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        this.counter = 0;
        this.startedCollapseSpawn = false;
    }

    public override void Exit()
    {
        base.Exit();

        if (UnityEngine.Object.FindObjectOfType<OrangeWaterObjScript>() != null)
        {
            UnityEngine.Object.FindObjectOfType<OrangeWaterObjScript>().ActivateCollapseWaterObjOutTrigger();
        }

        if(this.startedCollapseSpawn)
        {
            this.bossOrange.CollapseCooldownStartTime = Time.time;
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Velocity is zeroed every physics step so the boss stays in place through the whole
        // collapse.
        this.bossOrange.SetVelocityZero();
    }
}
