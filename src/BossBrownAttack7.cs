/*
 * Drives the boss's dive attack as a sequence of animation events. Each AnimationActionTrigger
 * call advances counter: the first three start effects, hide the collider, then start the loop
 * sound and begin underground pursuit. While following, LogicUpdate steers horizontal velocity
 * toward the player using acceleration and deceleration curves. When a random follow time expires
 * it fires the warning animation, and it calls Rise once the next action event has armed
 * readyToAttack and the boss is near the target or facing a wall. Enter resets per-use state, and
 * Exit restores the colliders and starts the dive cooldown.
 */
using UnityEngine;

public class BossBrownAttack7 : BossBrownState
{
    /// <summary>
    /// Player health snapshot taken in Enter; AnimationFinishTrigger compares against it to decide
    /// whether the dive hit.
    /// </summary>
    private int playerHealthBeforeAttack;

    /// <summary>
    /// Time along whichever curve is active, acceleration or deceleration. It is reset or remapped
    /// when the mode switches and advanced by deltaTime on each moving frame.
    /// </summary>
    private float curveTime;
    private bool isFollowing;
    /// <summary>
    /// Horizontal position to steer toward, clamped to arenaLimits whenever it is refreshed; it
    /// stays unchanged while the player is airborne.
    /// </summary>
    private float targetPos;
    private float followStartTime;
    private float followMaxTime;
    private bool readyToAttack;
    /// <summary>
    /// Counts animation action events. A value of 3 means pursuit has begun, and LogicUpdate bumps
    /// it to 4 when the follow time ends so the warning fires only once.
    /// </summary>
    private int counter;
    private BossBrownDiveAfterimage lastAfterimage;
    private float lastAfterimageTime;

    /// <summary>
    /// Sign of the way toward targetPos, while currentDirection is the way the boss actually moves;
    /// the two only sync once the boss has nearly stopped.
    /// </summary>
    private int direction;
    private int currentDirection;
    private bool isAccelerating;
    private bool isDecelerating;
    private float currentSpeed;

    private Vector2 workVector;

    private ReturnToBossBrownPoolScript effectsLoopRef;

    private FMOD.Studio.EventInstance diveLoopSound;

    private Transform lastTargetTransform;
    private int lastDirection;

    /// <summary>
    /// Toggled on each frame where the afterimage delay has elapsed; it is not reset in Enter.
    /// </summary>
    private bool allowAfterimage;
    public BossBrownAttack7(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Counter 0: start effects at the boss, rotated only by its Y angle so the boss's facing
        // carries over.
        if (counter == 0)
        {
            bossBrown.ActivateObjectFromPool(bossBrownData.diveEffectsStart, bossBrown.transform.position, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0));
        }
        else if (counter == 1)
        {
            // Counter 1: the boss goes underground, so its collider is disabled.
            bossBrown.BossCollider.enabled = false;
            bossBrown.gameMaster.QueueShakeCamera(bossBrownData.diveEnterGroundShakeIntensityAndDuration.x,
            bossBrownData.diveEnterGroundShakeIntensityAndDuration.y, 1);
        }
        else if(counter == 2)
        {
            // Counter 2: begin pursuit. The loop effect is parented to the boss so it travels with
            // it, and colliders become triggers with gravity zeroed so the boss slides through the
            // player without being pushed or falling.
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(diveLoopSound, bossBrown.gameObject, false);
            diveLoopSound.start();

            effectsLoopRef = bossBrown.ActivateObjectFromPool(bossBrownData.diveEffectsLoop, bossBrown.transform.position, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0), bossBrown.transform).GetComponent<ReturnToBossBrownPoolScript>();
            bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossBrown.BossCollider.isTrigger = true;
            bossBrown.RB.gravityScale = 0;
            // The first target comes from the enemy target list, so pursuit has a destination
            // before LogicUpdate refreshes it.
            targetPos = GameMaster.CurrentTargetForEnemiesList[0].position.x;
            isFollowing = true;
            followStartTime = Time.time;
        }
        else
        {
            // Any later event, normally the one after the warning animation trigger, arms the
            // rise.
            readyToAttack = true;
        }
        counter += 1;

        
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // Lower health than at Enter counts as a hit and resets fury; otherwise fury stacks grow
        // as a missed attack.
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
        // The loop sound instance is created once and reused on later dives. Its initial 3D
        // position comes from orangeVirtualPosition until it is attached to the boss when pursuit
        // starts.
        if(!diveLoopSound.isValid())
        {
            diveLoopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Dive_Loop);
            diveLoopSound.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(bossBrown.orangeVirtualPosition.transform));
        }
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Dive_Enter, bossBrown.orangeVirtualPosition.position);

        bossBrown.BossCurrentDamage = bossBrownData.diveDamage;
        curveTime = 0;
        counter = 0;
        // Random follow duration between diveMinMaxFollowTime x and y. For example, 2 and 4 place
        // the warning between 2 and 4 seconds after pursuit starts.
        followMaxTime = Random.Range(bossBrownData.diveMinMaxFollowTime.x, bossBrownData.diveMinMaxFollowTime.y);
        readyToAttack = false;
        isAccelerating = false;
        isDecelerating = false;

        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
    }

    public override void Exit()
    {
        base.Exit();

        // Only a playing loop is stopped, which covers exits before pursuit began or after Rise
        // already stopped it.
        FMOD.Studio.PLAYBACK_STATE playback_STATE;
        diveLoopSound.getPlaybackState(out playback_STATE);
        if (playback_STATE == FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            diveLoopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        bossBrown.BossCollider.enabled = true;
        // Dropping the reference without fading means a later dive never fades an afterimage left
        // over from this one.
        lastAfterimage = null;
        bossBrown.DiveCooldownStartTime = Time.time;
        bossBrown.BossCollider.isTrigger = false;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Before pursuit starts and after Rise, the else branch holds the boss still.
        if (isFollowing)
        {
            //if player behind Harbinger, turn
            if (bossBrown.transform.position.x < bossBrown.Player.transform.position.x && bossBrown.FacingDirection == -1)
            {
                bossBrown.Flip();
            }
            else if (bossBrown.transform.position.x >= bossBrown.Player.transform.position.x && bossBrown.FacingDirection == 1)
            {
                bossBrown.Flip();
            }

            
             //if enough time passed, get ready to attack
             if (readyToAttack == false && counter == 3 && Time.time >= followStartTime + followMaxTime)
             {
                 counter += 1;
                 bossBrown.Anim.SetTrigger("trigger");
                 AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Dive_Warning, bossBrown.orangeVirtualPosition.position);
             }
             

            //if player on the air, dont affect it, just go to desired position (in case its going up)
            if (!GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag")
            || bossBrown.Player.IsGrounded
            || BossBrownPushingStoneScript.pushingPlayerInstance != null
            || bossBrown.Player.TimeOfLastJump >= Time.time - Time.deltaTime)
            {
                //spawn afterimages
                if (Time.time >= lastAfterimageTime + bossBrownData.diveAfterimageSpawnDelay)
                {
                    if (allowAfterimage)
                    {
                        allowAfterimage = false;
                        lastAfterimageTime = Time.time;
                        if (lastAfterimage != null)
                        {
                            lastAfterimage.StartToFade();
                        }
                        lastAfterimage = bossBrown.ActivateObjectFromPool(bossBrownData.diveAfterimageObj, bossBrown.Player.transform.position, Quaternion.Euler(0, bossBrown.Player.transform.rotation.eulerAngles.y, 0)).GetComponent<BossBrownDiveAfterimage>();
                    }
                    else
                    {
                        allowAfterimage = true;
                    }
                }

                //new position is player position, limited by arena bounds
                targetPos = bossBrown.Player.transform.position.x;
                targetPos = Mathf.Clamp(targetPos, bossBrownData.arenaLimits.x, bossBrownData.arenaLimits.y);
                
            }

            

            //check target direction
            if (targetPos > bossBrown.transform.position.x)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }

            //check wall in front
            workVector.Set(bossBrown.transform.position.x, 1);
            
            //if ready to attack, if close to the target or if tere is a wall, rise
            if (readyToAttack && (Mathf.Abs(bossBrown.transform.position.x - targetPos) < bossBrownData.diveMinTargetDistanceToRise ||
                Physics2D.Raycast(workVector, Vector2.right * currentDirection, bossBrownData.diveWallCheckMinLength, bossBrownData.whatIsGround)))
            {
                Rise();
            }

            //check wall
            else
            {
                // The look-ahead grows with speed: diveWallCheckBaseLength times the absolute x
                // velocity, never below diveWallCheckMinLength. For example, base 0.5 at speed 10
                // gives 5.
                bool wallInFront = Physics2D.Raycast(workVector, Vector2.right * currentDirection, Mathf.Clamp(bossBrownData.diveWallCheckBaseLength * Mathf.Abs(bossBrown.RB.velocity.x),
                    bossBrownData.diveWallCheckMinLength, float.MaxValue), bossBrownData.whatIsGround);
                
                //set velocity
                if (!isDecelerating && Mathf.Abs(bossBrown.transform.position.x - targetPos) >= bossBrownData.diveMinTargetDistanceToFollow && direction == currentDirection && wallInFront == false)
                {
                    // Switching into acceleration restarts the acceleration curve from time 0.
                    if(!isAccelerating)
                    {
                        isAccelerating = true;
                        isDecelerating = false;
                        curveTime = 0;
                    }

                    currentSpeed = bossBrownData.diveFolllowMaxSpeed * bossBrownData.diveAccelerationCurve.Evaluate(curveTime) * currentDirection;
                }
                else
                {
                    if(!isDecelerating)
                    {
                        isDecelerating = true;
                        isAccelerating = false;
                        // Maps current speed onto the deceleration curve's timeline so slowing
                        // continues from the present speed. With max speed 10 and x speed 5,
                        // InverseLerp gives 0.5 and curveTime lands halfway to the last key's
                        // time; at full speed it starts at 0.
                        curveTime = Mathf.Lerp(0, bossBrownData.diveDecelerationCurve.keys[bossBrownData.diveDecelerationCurve.keys.Length - 1].time
                        , Mathf.InverseLerp(bossBrownData.diveFolllowMaxSpeed, 0, Mathf.Abs(bossBrown.RB.velocity.x)));
                    }

                    //prevent being stuck on decelerating
                    if(Mathf.Abs(bossBrown.RB.velocity.x) < 0.05f)
                    {
                        isDecelerating = false;
                        currentDirection = direction;
                    }

                    // Multiplying by currentDirection keeps the slowdown along the old heading
                    // even when the target is now behind.
                    currentSpeed = bossBrownData.diveFolllowMaxSpeed * bossBrownData.diveDecelerationCurve.Evaluate(curveTime) * currentDirection;
                }
                bossBrown.SetVelocityX(currentSpeed);
                
                //for curve purposes
                curveTime += Time.deltaTime;
            }
        }
        else
        {
            bossBrown.SetVelocityZero();
        }

        
    }

    

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    /// <summary>
    /// Ends pursuit: stops motion, loop audio and effects, cues the rise animation, breaks nearby
    /// rocks, and returns the boss to solid, gravity-affected physics. Setting isFollowing false
    /// keeps it from running twice.
    /// </summary>
    private void Rise()
    {
        bossBrown.SetVelocityZero();

        //sounds and effect
        diveLoopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Dive_Exit, bossBrown.orangeVirtualPosition.position);
        // effectsLoopRef is set at counter 2, which always precedes Rise because Rise is reached
        // only while following.
        effectsLoopRef.ReturnToPool();
        bossBrown.ActivateObjectFromPool(bossBrownData.diveEffectsFinish, bossBrown.transform.position, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0));
        //shake
        bossBrown.gameMaster.QueueShakeCamera(bossBrownData.diveExitGroundShakeIntensityAndDuration.x,
            bossBrownData.diveExitGroundShakeIntensityAndDuration.y, 1);
        bossBrown.Anim.SetTrigger("trigger");
        isFollowing = false;
        if (lastAfterimage != null)
        {
            lastAfterimage.StartToFade();
        }
        //check close monolith to instantly break them
        for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
        {
            if (Mathf.Abs(bossBrown.ActiveMonoliths[i].transform.position.x - bossBrown.transform.position.x) <= bossBrownData.diveRiseMaxRockBreakDistance)
            {
                bossBrown.ActiveMonoliths[i].SetBreakTrigger();
            }
        }

        //check close pushing stones to instantly break them
        for (int i = 0; i < bossBrown.ActivePushingStones.Count; i++)
        {
            if (Mathf.Abs(bossBrown.ActivePushingStones[i].transform.position.x - bossBrown.transform.position.x) <= bossBrownData.diveRiseMaxRockBreakDistance)
            {
                bossBrown.ActivePushingStones[i].PushingStoneBreak();
            }
        }
        //shake
        bossBrown.gameMaster.QueueShakeCamera(bossBrownData.diveRiseShakeIntensityAndDuration.x,
            bossBrownData.diveRiseShakeIntensityAndDuration.y, 1);

        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossBrown.ResetGravity();
        bossBrown.BossCollider.enabled = true;
    }
}
