/*
 * A pooled stone that carries the player sideways on contact and then breaks. Each enable
 * registers it in the boss's ActivePushingStones. When the player touches it, it either deals
 * wall-hit damage and breaks right away, or starts a push. During a push it becomes the static
 * pushingPlayerInstance and leaves the active list. The player is then stunned and given knockback
 * at the stone's speed, direction and duration. FixedUpdate moves only the pushing stone, and
 * Update breaks it when the fight ends, the stun time runs out or the player loses health. Hits
 * from other sources break an idle stone unless they are guard-break effects. ReturnToPool stops
 * the sound and hands it back to the boss pool.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;

public class BossBrownPushingStoneScript : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Static, so only one stone pushes at a time. A stone that starts a push replaces whichever
    /// stone held the slot before.
    /// </summary>
    public static BossBrownPushingStoneScript pushingPlayerInstance;

    BossBrown bossBrown;

    /// <summary>
    /// Compared against pushingStoneStunDuration, the same duration given to the player's stun and
    /// knockback.
    /// </summary>
    float pushStartTime;

    [SerializeField] Rigidbody2D rb;

    [SerializeField] HitEffectsScript hitEffectsScript;
    [SerializeField] Collider2D stoneCollider;
    [SerializeField] Animator anim;
    [SerializeField] ParticleSystem[] slideParticles;
    [SerializeField] GameObject breakParticlesParentObj;
    [SerializeField] SpriteRenderer spriteRenderer;

    EventInstance soundInstance;

    /// <summary>
    /// Either +1 or -1. It is set from the side the player touched or from the direction of an
    /// incoming hit, and it also orients the break particles.
    /// </summary>
    int pushDirection;

    Vector2 workVector;

    /// <summary>
    /// Guards against breaking twice and ignores touches and hits after breaking. It is reset on
    /// each enable.
    /// </summary>
    bool isBroken;

    int playerHealthBeforePush;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    void Awake()
    {
        // The stone needs a BossBrown in the scene. Most methods use it without a null check.
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_SmallRock_Surge, transform.position);

        // Added on every enable. It is removed when a push starts or when the stone returns to the
        // pool.
        bossBrown.ActivePushingStones.Add(this);
        isBroken = false;
    }

    void Update()
    {
        // The fight ending breaks every stone. A pushing stone also breaks once the stun has run
        // its full time or the player has lost any health since the push began.
        if (!GameMaster.IsFightingBoss || ((pushingPlayerInstance == this) && (Time.time >= pushStartTime + bossBrown.bossBrownData.pushingStoneStunDuration || bossBrown.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforePush)))
        {
            PushingStoneBreak();
        }
    }

    void FixedUpdate()
    {
        if (pushingPlayerInstance == this)
        {
            // Constant speed. The player's knockback is given the same speed and direction, so
            // both travel together.
            workVector.Set(bossBrown.bossBrownData.pushingStoneTravelSpeed * pushDirection, 0);

            rb.velocity = workVector;
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isBroken)
        {
            if (collision.CompareTag("PlayerTag"))
            {
                // A dodge-rolling player is still pushed even when CanTakeHit is false.
                if (bossBrown.Player.CanTakeHit || bossBrown.Player.StateMachine.CurrentState == bossBrown.Player.DodgeRollState)
                {
                    // While the boss checks for a wall push, contact deals the wall-hit damage and
                    // breaks the stone, and no push starts.
                    if (bossBrown.IsCheckingForWallPush)
                    {
                        bossBrown.Player.TakeHit(bossBrown.bossBrownData.quickKickWallHitDamage, 0, HitEffectsScript.HitEffect.None, null);

                        bossBrown.IsCheckingForWallPush = false;

                        PushingStoneBreak();

                        return;
                    }

                    // The sound instance is created on the first push and reused after that.
                    if (!soundInstance.isValid())
                    {
                        soundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_SmallRock_Push);
                    }

                    RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject, false);
                    soundInstance.start();

                    playerHealthBeforePush = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;

                    pushingPlayerInstance = this;

                    pushStartTime = Time.time;

                    // Removed here because a pushing stone no longer counts as idle. ReturnToPool
                    // removes it again without harm.
                    bossBrown.ActivePushingStones.Remove(this);

                    // This requires at least one slide particle, whose parent holds them all.
                    slideParticles[0].transform.parent.gameObject.SetActive(true);

                    // The push goes toward the player's side. A player at x 5 and a stone at 3
                    // gives +1.
                    if (collision.gameObject.transform.position.x > transform.position.x)
                    {
                        pushDirection = 1;
                    }
                    else
                    {
                        pushDirection = -1;
                    }

                    // Vertical speed is zeroed so the push is purely horizontal.
                    bossBrown.Player.SetVelocityY(0);

                    bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.pushingStoneStunDuration);

                    bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.pushingStoneTravelSpeed, Vector2.right, pushDirection, bossBrown.bossBrownData.pushingStoneStunDuration, bossBrown.bossBrownData.pushingStonePushCurve);
                }
            }
        }
    }

    public void ScreenShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.pushingStoneShakeIntensity, bossBrown.bossBrownData.pushingStoneShakeDuration, 0);
    }

    public void PushingStoneBreak()
    {
        if (!isBroken)
        {
            for (int i = 0; i < slideParticles.Length; i++)
            {
                slideParticles[i].Stop();
            }

            if (pushDirection == 1)
            {
                breakParticlesParentObj.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                // A leftward break flips the particles 180 degrees around y.
                breakParticlesParentObj.transform.rotation = Quaternion.Euler(0, 180, 0);
            }

            if (pushingPlayerInstance == this)
            {
                // Frees the static slot, so FixedUpdate stops moving this stone and another stone
                // can push.
                pushingPlayerInstance = null;
            }

            isBroken = true;

            anim.SetTrigger("break");

            soundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_SmallRock_Destroy, transform.position);
        }
    }

    public void ReturnToPool()
    {
        // Runs only while active, so a repeated call does not add the object to the pool twice.
        if (gameObject.activeSelf && bossBrown != null)
        {
            soundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

            bossBrown.ActivePushingStones.Remove(this);

            slideParticles[0].transform.parent.gameObject.SetActive(false);

            anim.ResetTrigger("break");

            bossBrown.gameObjectPoolBossBrown.Add(gameObject);

            gameObject.SetActive(false);

            // The transform is reset after deactivation, so the next spawn starts from a known
            // pose.
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!isBroken)
        {
            // A stone that is pushing ignores incoming hits until it breaks.
            if(pushingPlayerInstance != this)
            {
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, stoneCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

                HasTakenHit = true;

                // Effects from GuardBreak through GuardBreakOnPlayer in enum order only play the
                // hit effect and set HasTakenHit. Any other effect breaks the stone in the hit's
                // direction.
                if(hitEffect < HitEffectsScript.HitEffect.GuardBreak || hitEffect > HitEffectsScript.HitEffect.GuardBreakOnPlayer)
                {
                    pushDirection = direction;

                    PushingStoneBreak();
                }
            }
        }
    }
}
