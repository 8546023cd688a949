/*
 * Runs a dove trap. On enable it arcs up to a target x above the boss's height, and it plays a
 * stop animation once it reaches that x. After a randomized lifetime it plays a warning animation.
 * StartToFall drops it to the ground, and its tween completion buries it and arms it. While it is
 * armed, an overlapping player or decoy takes a hit and SummonDoveRising spawns the damage object
 * and disarms the trap. If the boss fight ends, an armed trap explodes and an unarmed one returns
 * to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class CyanPrefabDoveScript : MonoBehaviour
{
    [HideInInspector] public bool HasTakenHit { get; set; }
    [SerializeField] private Animator anim;
    [SerializeField] Collider2D thisCollider;

    /// <summary>
    /// Written by the spawner and copied per instance in OnEnable, so later spawns don't move traps
    /// already placed.
    /// </summary>
    public static float staticTargetTrapPositionX;
    public float localTargetTrapPositionX;

    public BossCyan bossCyan;

    private Vector2 pos;
    private bool hasStopped;


    private Tween currentTween;

    private float startTime;

    public bool trapActive ;

    float goingUpDuration;
    float currentTrapDuration; 
    void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
        hasStopped = false;
        trapActive = false;
        startTime = Time.time;
    }
    void OnEnable()
    {
        localTargetTrapPositionX = staticTargetTrapPositionX;
        bossCyan.AddAndSortTrapToActiveList(this);

        // Random.Range on floats includes both ends. Example: a base of 4 with a variation of 0.25
        // gives a lifetime from 3 to 5.
        currentTrapDuration = bossCyan.bossCyanData.cyanExplodingTrapDuration + (bossCyan.bossCyanData.cyanExplodingTrapDuration * Random.Range(-bossCyan.bossCyanData.cyanExplodingTrapDurationMaxVariation, (bossCyan.bossCyanData.cyanExplodingTrapDurationMaxVariation)));

        hasStopped = false;
        trapActive = false;
        startTime = Time.time;

        pos  = new Vector2(localTargetTrapPositionX, bossCyan.transform.position.y + bossCyan.bossCyanData.trapUpHeight);

        // Farther targets take longer. Example: a base of 0.5, a multiplier of 0.1 and 5 units of
        // distance give 1.0.
        goingUpDuration = bossCyan.bossCyanData.trapGoingUpBaseDuration + (bossCyan.bossCyanData.trapGoingUpDistanceMultiplier * Mathf.Abs(transform.position.x - pos.x));

        float flootHeight = bossCyan.bossCyanData.trapGoingUpArcPoint + (bossCyan.bossCyanData.trapGoingUpArcDistanceMultiplier * Mathf.Abs(transform.position.x - pos.x));

        KillCurrentTweenIfNotNull();
        currentTween = transform.DOJump(pos, flootHeight, 1, goingUpDuration)
            .SetEase(Ease.OutSine)
            .OnComplete(() => { currentTween = null; });
    }

    void Update()
    {
        if (!GameMaster.IsFightingBoss)
        {
            if(trapActive)
            {
                anim.SetTrigger("explode");
            }
            else
            {
                ReturnToPool();
            }
        }
        else
        {
            // The 0.1 tolerance catches the end of the arc. hasStopped makes the stop trigger fire
            // only once.
            if ((!hasStopped && Mathf.Abs(transform.position.x - localTargetTrapPositionX) < 0.1f))
            {
                anim.SetTrigger("stop");
                hasStopped = true;
            }
            else if (Time.time >= startTime + currentTrapDuration)
            {
                anim.SetTrigger("warning");

            }
        }
    }
    void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    public void StartToFall()
    {
        anim.SetTrigger("down");
        // Falls straight down to the ground height plus an offset, at the fixed target x.
        pos  = new Vector2(localTargetTrapPositionX, bossCyan.bossCyanData.arenaFloorHeight + bossCyan.bossCyanData.trapOffsetGroundHeight);

        KillCurrentTweenIfNotNull();
        currentTween =  transform.DOMove(pos,bossCyan.bossCyanData.trapGoingDownTime).SetEase(Ease.InCubic).OnComplete(() =>
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanDove_Bury, transform.position);
            bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.doveBuryShakeIntensity, bossCyan.bossCyanData.doveBuryShakeDuration,0);
            anim.SetTrigger("bury");
            trapActive = true;
            currentTween = null;
        });
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (trapActive)
        {
            if (other.CompareTag("PlayerTag") && bossCyan.Player.CanTakeHit)
            {
                // Horizontal overlap only. The centres must be within the trap's half-width plus
                // half the player's default width, so extents of 1 and a width of 1 allow 1.5.
                if (Mathf.Abs((bossCyan.Player.playerCollider.bounds.center.x) - (thisCollider.bounds.center.x)) <= thisCollider.bounds.extents.x + (bossCyan.Player.PlayerDefaultColliderSize.x * 0.5f))
                {
                    IDamageable damageable = other.GetComponent<IDamageable>();
                    if (damageable != null)
                    {
                        damageable.TakeHit(1, 3, HitEffectsScript.HitEffect.None, thisCollider);
                        // A hit that deals damage disables damage from the rising dove and
                        // detonates the player's mark. The dove rises whether or not damage was
                        // dealt.
                        if (bossCyan.Player.HasTakenDamage)
                        {
                            bossCyan.TrapRisingCanDealDamage = false;
                            if (bossCyan.CurrentMark != null)
                            {
                                bossCyan.CurrentMark.ExplodeMark();
                            }
                        }

                        SummonDoveRising();
                    }

                }
            }
            if (other.CompareTag("PlayerDecoyTag"))
            {
                IDamageable damageable = other.GetComponent<IDamageable>();
                PlayerPurpleDecoyScript decoy = other.GetComponent<PlayerPurpleDecoyScript>();
                decoy.SetDecoyCanTakeHitToTrue();

                if (damageable != null)
                {
                    damageable.TakeHit(1, 3, HitEffectsScript.HitEffect.None, thisCollider);
                    SummonDoveRising();
                }
            }
        }
    }

    void TrapTimeOut()
    {
        // Unlike the damaging-hit path, a timeout leaves the rising dove able to deal damage.
        bossCyan.TrapRisingCanDealDamage = true;
        SummonDoveRising();
    }

    public void SummonDoveRising()
    {
        bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.doveExplosionShakeIntensity, bossCyan.bossCyanData.doveExplosionShakeDuration,1);
        anim.SetTrigger("explode");
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanDove_Attack, transform.position);
        bossCyan.ActivateObjectFromPool(bossCyan.bossCyanData.cyanExplodingTrapDamageObject,transform.position, Quaternion.Euler(0f,0f,0f));
        // Disarming stops OnTriggerStay2D from hitting again while the explosion plays.
        trapActive = false;
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossCyan != null)
        {
            // The tween is killed first so it can't keep moving the pooled object.
            KillCurrentTweenIfNotNull();
            bossCyan.cyanSpawnedTrapList.Remove(this);
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0,0,0));
        }
    }
}
