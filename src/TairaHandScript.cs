/*
 * Drives one of the boss's two hands as a small state machine keyed on currentState. Each public
 * Start method raises the hand's sorting order, sets isAttacking and the state, and tweens the
 * hand into place; most then fire the "castTrigger" animator trigger on arrival, and the public
 * Cast, SurgeCastLoopParticles, SweepHorizontalTween and SmashVerticalTween methods (not called
 * inside this class) run the attack itself. Update plays the hurt-flash curve, reacts once the
 * movement tween has ended, and ticks the timed spawners of the current state. Both hands share
 * static fields (the red projectile, the faint counter, the purple bomb counter, the shuriken
 * list, lastAttackTime), and many attacks end by firing SetCastTrigger on both entries of
 * tairaBoss.handArray. ReturnToRestPosition closes an attack: it stamps cooldowns on the boss,
 * resets the state to idle and tweens the hand home, while OnTriggerStay2D deals the damage of the
 * smash and sweep dashes.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class TairaHandScript : MonoBehaviour, IDamageable
{
    //==============================================================

    //AUXILIAR VARIABLES

    //==============================================================
    public static TairaRedProjectile redProjectileRef = null;
    /// <summary>
    /// Counts smashes and sweeps since the last red feint, shared by both hands.
    /// SweepHorizontalTween and SmashVerticalTween add one per real attack and reset it to 0 when
    /// they feint; once it reaches redFaintMaxNoFaints a feint is forced.
    /// </summary>
    public static int redCurrentNoFaintCount = 0;
    /// <summary>
    /// Static, so only the very first blue spear cast by either hand gets the offset away from the
    /// player in Cast; every later spear is aimed straight at the target's x.
    /// </summary>
    private static bool firstBlueSpear = true;

    //==============================================================

    //INSPECTOR VARIABLES

    //==============================================================
    [SerializeField] private Animator anim;
    /// <summary>
    /// Source of every tuning value (tairaData), of both hands (handArray), of the object pool and
    /// of the attack cooldown timestamps this script writes.
    /// </summary>
    [SerializeField] private TairaBossScript tairaBoss;
    /// <summary>
    /// Decides facingDirection and the rest position in Start, and which hand does the single-hand
    /// work of paired attacks: only the right hand runs the red execution countdown and starts the
    /// purple bomb count.
    /// </summary>
    [SerializeField] public bool rightHand;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D thisCollider;
    /// <summary>
    /// Spawn point and sound position for most projectiles and particles; its local x is also the
    /// offset used to hover it over the player during the purple summon.
    /// </summary>
    [SerializeField] public Transform auxPosition;
    [SerializeField] public SpriteRenderer spriteRenderer;
    [SerializeField] public SpriteRenderer markSpriteRenderer;
    [SerializeField] public Transform virtualPosition;
    //==============================================================

    //RUNTIME VARIABLES

    //==============================================================
    private EventInstance currentSoundInstance;
    /// <summary>
    /// idle is the resting state; every other value selects a branch in Update, Cast,
    /// FadeCastLoopParticles and ReturnToRestPosition, so a new attack needs a branch in each place
    /// it should act.
    /// </summary>
    public enum TairaHandState
    {
        idle,
        smash,
        sweep,
        knives,
        red_execution,
        red_projectile,
        cyan_arrows,
        orange_meteors,
        purple_summon,
        purple_bombs,
        jade_comets,
        blue_cut,
        blue_spear,
        yellow_mandalas,
        yellow_mirror,
        yellow_sword,
        yellow_jewels,
        pink_bullets,
        pink_shuriken,
        brown_startDust,
        brown_monolith,
        brown_superSmash,
        green_vines,
        green_warrior
    }
    /// <summary>
    /// Reset to idle only by ReturnToRestPosition; the spawners in Update keep ticking for as long
    /// as the state is set.
    /// </summary>
    public TairaHandState currentState;
    /// <summary>
    /// Local rest position chosen in Start from the hand side; ReturnToRestPosition and
    /// StartBlueCut tween back to it.
    /// </summary>
    private Vector2 defaultPos;
    /// <summary>
    /// Together with dashing, gates Update's re-aim step: a hand that is attacking but not yet
    /// dashing restarts its approach whenever the current tween ends.
    /// </summary>
    [HideInInspector] public bool isAttacking;
    /// <summary>
    /// Set to true whenever a hit is accepted in TakeHit; OnTriggerStay2D reads the same property
    /// on the damageables it strikes to decide whether to record them.
    /// </summary>
    public bool HasTakenHit { get; set; }
    /// <summary>
    /// Update treats null as "the hand has stopped moving". Each movement tween's OnComplete writes
    /// null back; KillTweenIfNotNull only kills it, so every caller assigns a new tween right
    /// after.
    /// </summary>
    public Tweener currentTween;
    /// <summary>
    /// Kept apart from currentTween so killing the movement tween does not stop a rotation running
    /// alongside it.
    /// </summary>
    public Tweener currentRotationTween;
    /// <summary>
    /// Destination of the running approach tween; the follow tweens compare it with potentialPos
    /// every frame and overwrite it when they retarget.
    /// </summary>
    Vector3 targetPos;
    /// <summary>
    /// Destination recomputed each frame from the player's position; only when it drifts at least
    /// handTargetMinTargetDistanceToAdjust from targetPos is the tween retargeted.
    /// </summary>
    Vector3 potentialPos;
    public bool CanTakeHit { get; set; }
    //==============================================================
    public TairaOrangeBuckler OrangeBuckler { get; set; }
    /// <summary>
    /// Consumed by Update only once no movement tween is running, so the exit animation never cuts
    /// a move short; it is cleared in the same step so "outTrigger" fires once.
    /// </summary>
    public bool ShouldGoAway { get; set; }
    /// <summary>
    /// Set by StartBlueSpear instead of firing the cast on arrival; Update fires this hand's cast
    /// only when both hands have stopped moving, so the two hands cast the spear together.
    /// </summary>
    public bool PreparingForBlueSpear { get; private set; }
    //==============================================================
    static public float lastAttackTime;


    /// <summary>
    /// Must run before any attack, since every Start method reads restingLayerOrder,
    /// attackingLayerOrder, facingDirection and the per-instance material set here.
    /// </summary>
    private void Start()
    {
        //SET FACING DIRECTION
        if (rightHand)
        {
            facingDirection = -1;
            defaultPos = tairaBoss.tairaData.rightHandRestPosition;
        }
        else
        {
            facingDirection = 1;
            defaultPos = tairaBoss.tairaData.leftHandRestPosition;
        }

        currentState = TairaHandState.idle;

        //INSTANTIATE MATERIAL FOR THIS INSTANCE
        material = Instantiate(spriteRenderer.material);
        spriteRenderer.material = material;
        material.SetColor("_AddedColor", Color.white);
        material.SetFloat("_AddedColorFade", 1);

        //RESET POSITION
        transform.SetLocalPositionAndRotation(defaultPos, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));

        //GET INIT SORTING OF SPRITE RENDERER
        restingLayerOrder = spriteRenderer.sortingOrder;
        // Attacking hands draw 10 orders above resting ones; the mark renderer is always placed
        // one order above the hand in every method that changes the hand's order.
        attackingLayerOrder = restingLayerOrder + 10;

        ShouldGoAway = false;

        CanTakeHit = true;

    }

    /// <summary>
    /// Turned on when a sweep or smash dash begins and off by DisableHitbox; OnTriggerStay2D deals
    /// damage only while it is true.
    /// </summary>
    private bool hitboxIsActive;
    [HideInInspector] public Material material;
    /// <summary>
    /// Seconds left in the current flash curve; Update counts it down to zero and evaluates the
    /// active curve at this value.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// True once the hand commits to its strike; it stops the follow tweens from retargeting and
    /// stops Update from restarting the approach.
    /// </summary>
    bool dashing;

    /// <summary>
    /// Clears any flash left running when the hand was disabled and asks the animator to play its
    /// appear motion; SetShouldSurgeToFalse clears the flag again.
    /// </summary>
    private void OnEnable()
    {
        curveTime = 0;

        anim.SetBool("shouldSurge", true);
    }

    /// <summary>
    /// +1 for the left hand, -1 for the right, and multiplied into every x offset so one set of
    /// data serves both sides. With knivesHandPosition.x = 3, the left hand's target x is 3 * 1 *
    /// -1 = -3 and the right hand's is 3 * -1 * -1 = 3.
    /// </summary>
    private int facingDirection = 1;
    private int restingLayerOrder;
    private int attackingLayerOrder;

    /// <summary>
    /// Scratch values that carry a position and an aim angle from Cast into methods started with
    /// Invoke, such as ShootCyanArrow and SummonBlueCut, since Invoke by name cannot pass
    /// arguments.
    /// </summary>
    private Vector2 workVector;
    private float workFloat;

    /// <summary>
    /// Each frame: advance the flash curve, react to a finished movement tween, then run the
    /// per-state logic that needs polling, such as the red checks and the timed spawners.
    /// </summary>
    private void Update()
    {
        //HURT FLASH CURVE
        if (gameObject.activeSelf)
        {
            // The brown super-smash flash has its own curve and ends by setting
            // kamiHurtColorArray[8]; the normal hurt flash uses hurtFlashCurve and, only after a
            // red feint blink, restores kamiHurtColorArray[0].
            if (curveTime > 0)
            {
                curveTime -= Time.deltaTime;

                if (brownHandFlash)
                {
                    material.SetFloat("_AddedColorFade", tairaBoss.tairaData.brownSuperSmashHandFlashCurve.Evaluate(curveTime));

                    if (curveTime <= 0)
                    {
                        brownHandFlash = false;
                        material.SetColor("_AddedColor", tairaBoss.tairaData.kamiHurtColorArray[8]);

                    }
                }
                else
                {
                    material.SetFloat("_AddedColorFade", tairaBoss.tairaData.hurtFlashCurve.Evaluate(curveTime));
                    if (curveTime <= 0 && redPhantomBlink)
                    {
                        redPhantomBlink = false;
                        material.SetColor("_AddedColor", tairaBoss.tairaData.kamiHurtColorArray[0]);
                    }
                }


            }
        }

        // The branches below run only when the hand is not moving, so leaving, starting a delayed
        // cast or restarting an approach never overlaps a tween in progress.
        if (currentTween == null)
        {

            if (ShouldGoAway)
            {
                ShouldGoAway = false;
                anim.SetTrigger("outTrigger");

                if (OrangeBuckler != null)
                {
                    OrangeBuckler.HideBuckler();
                }
            }
            else if (isAttacking && !dashing)
            {
                // Waits for both hands, since each hand checks its own flag: the spear cast starts
                // only when neither hand is still tweening into place.
                if (PreparingForBlueSpear && tairaBoss.handArray[0].currentTween == null && tairaBoss.handArray[1].currentTween == null)
                {
                    PreparingForBlueSpear = false;
                    SetCastTrigger();
                }
                else
                {
                    // If the approach tween ended before the strike began, start a fresh approach
                    // so the hand keeps tracking the player until the animation sets dashing.
                    if (currentState == TairaHandState.smash || currentState == TairaHandState.brown_superSmash)
                    {
                        GoToSmashStartPosition();
                    }
                    else if (currentState == TairaHandState.sweep)
                    {
                        GoToSweepStartPosition();
                    }
                    else if (currentState == TairaHandState.purple_summon)
                    {
                        GoToPurpleSummonStartPosition();
                    }
                }
            }
        }

        //CHECK RED EXECUTION AND REDIRECT RED PROJECTILE
        if (currentState == TairaHandState.red_execution)
        {
            // Only the right hand runs the countdown, so the mark is applied once; a counter of -1
            // marks the execution as finished and stops this block.
            if (rightHand && redRainParticles != null && redExecutionCounter >= 0)
            {
                // While the player stays at or below redExecutionPlayerMinHealth the charge
                // builds; if health rises above it, the else branch aborts the execution.
                if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= tairaBoss.tairaData.redExecutionPlayerMinHealth)
                {
                    redExecutionCounter += Time.deltaTime;

                    // Goes from 1 at the start of the charge to 0 when it is full, fading the rain
                    // from white (1,1,1) to red (1,0,0). With a charge time of 2 s and a counter
                    // of 0.5 s, the percent is 0.75 and the colour (1, 0.75, 0.75).
                    float _percent = Mathf.InverseLerp(tairaBoss.tairaData.redExecutionChargeTime, 0, redExecutionCounter);
                    ParticleSystem.MainModule module;
                    Color color;

                    for (int i = 0; i < redRainParticles.Length; i++)
                    {
                        module = redRainParticles[i].main;
                        color = new Color(1, _percent, _percent, module.startColor.color.a);
                        module.startColor = color;
                    }

                    // Fires once: the global flag stops a second mark, and the player must be able
                    // to take a hit at that moment, otherwise the charge stays full and this is
                    // retried next frame.
                    if (!GameMaster.RedMarkOnPlayerIsActive && redExecutionCounter >= tairaBoss.tairaData.redExecutionChargeTime && GameMaster.playerStaticRef.CanTakeHit)
                    {
                        GameMaster.RedMarkOnPlayerIsActive = true;

                        // Zero damage: the hit only applies the mark. Then the rain and its sound
                        // stop, both hands end the cast, and the counter is set to -1 so this
                        // branch does not run again.
                        GameMaster.playerStaticRef.TakeHit(0, 37, HitEffectsScript.HitEffect.None, null);
                        for (int i = 0; i < redRainParticles.Length; i++)
                        {
                            redRainParticles[i].Stop();
                        }
                        redRainParticles[0].transform.parent.GetComponentInChildren<PlaySoundInstanceScript>().StopSoundInstance();
                        tairaBoss.handArray[0].SetCastTrigger();
                        tairaBoss.handArray[1].SetCastTrigger();
                        redExecutionCounter = -1;
                    }
                }
                else
                {
                    // The player's health went above the threshold, so the execution is cancelled
                    // with the same cleanup but without marking.
                    redRainParticles[0].transform.parent.GetComponentInChildren<PlaySoundInstanceScript>().StopSoundInstance();
                    for (int i = 0; i < redRainParticles.Length; i++)
                    {
                        redRainParticles[i].Stop();
                    }
                    tairaBoss.handArray[0].SetCastTrigger();
                    tairaBoss.handArray[1].SetCastTrigger();
                    redExecutionCounter = -1;
                }
            }
        }
        else if (currentState == TairaHandState.red_projectile)
        {
            // Both hands run this check; the catching hand is the one the free projectile is
            // flying toward, judged by its side and the shared projectileDirection.
            if (redProjectileRef != null)
            {
                // While held, the projectile is parented to a hand; only a thrown projectile can
                // be caught here.
                if (redProjectileRef.transform.parent == null)//indicates that the projectile is not following the hand, so it's returning to player after redirect
                {
                    // The left hand (facing 1) catches once the projectile has reached or passed
                    // its x while moving in -x; the right hand mirrors this for +x.
                    if ((facingDirection == 1 && redProjectileRef.transform.position.x <= transform.position.x && TairaRedProjectile.projectileDirection == -1
                    || (facingDirection == -1 && redProjectileRef.transform.position.x >= transform.position.x) && TairaRedProjectile.projectileDirection == 1))
                    {
                        // With the player at low health the chain stops instead of bouncing: the
                        // projectile is released, the cooldown starts and both hands end their
                        // cast.
                        if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= tairaBoss.tairaData.redExecutionPlayerMinHealth)
                        {
                            redProjectileRef.transform.parent = null;
                            redProjectileRef = null;
                            tairaBoss.SetRedProjectileCooldown();
                            tairaBoss.handArray[0].SetCastTrigger();
                            tairaBoss.handArray[1].SetCastTrigger();
                        }
                        else
                        {
                            RedirectRedProjectile();
                        }
                    }
                }
            }
        }
        else if (currentState == TairaHandState.orange_meteors)
        {
            SpawnOrangeMeteors();
        }
        else if (currentState == TairaHandState.purple_bombs)
        {
            SpawnPurpleBombs();
        }
        else if (currentState == TairaHandState.jade_comets)
        {
            SpawnJadeComets();
        }
        else if (currentState == TairaHandState.yellow_jewels)
        {
            SpawnYellowJewels();
        }
        else if (currentState == TairaHandState.yellow_mandalas)
        {
            // Both hands must have finished their cast animation (Cast sets handIsOnPosition);
            // only the boss's attacking hand then schedules the end, and clearing its own flag
            // makes this happen once.
            if (tairaBoss.handArray[0].handIsOnPosition && tairaBoss.handArray[1].handIsOnPosition)
            {
                if (tairaBoss.handArray[tairaBoss.attackingHandIndex] == this)
                {
                    // Hands the bomb count to the boss and ends both hands' casts after
                    // yellowMandalasCastDuration.
                    tairaBoss.YellowMandalaBombsToCast = tairaBoss.tairaData.yellowMandalasAmount;
                    tairaBoss.handArray[0].Invoke("SetCastTrigger", tairaBoss.tairaData.yellowMandalasCastDuration);
                    tairaBoss.handArray[1].Invoke("SetCastTrigger", tairaBoss.tairaData.yellowMandalasCastDuration);
                    handIsOnPosition = false;
                }
            }
        }
        else if (currentState == TairaHandState.yellow_mirror)
        {
            if (tairaBoss.handArray[0].handIsOnPosition && tairaBoss.handArray[1].handIsOnPosition)
            {
                // Only the hand on the player's side of x = 0 casts: the right hand for x >= 0,
                // the left for x < 0. Clearing the flag makes it cast once.
                if ((GameMaster.playerStaticRef.transform.position.x >= 0 && rightHand) || (GameMaster.playerStaticRef.transform.position.x < 0 && !rightHand))
                {
                    handIsOnPosition = false;
                    SetCastTrigger();
                }
            }
        }
        else if (currentState == TairaHandState.green_vines)
        {
            // StartGreenVines resets the count to 0 and Cast's first wave raises it to 1, so the
            // spawner only runs after Cast has placed the first vine.
            if (greenVinesSpawnedCount > 0)//0 is NULL
            {
                SpawnGreenVines();
            }
        }
        else if (currentState == TairaHandState.pink_bullets)
        {
            // Both pink attacks reuse the wave counter, which Cast fills; the state decides which
            // spawner reads it.
            if (pinkWavesToSpawn > 0)//0 is NULL
            {
                SpawnPinkBullets();
            }
        }
        else if (currentState == TairaHandState.pink_shuriken)
        {
            if (pinkWavesToSpawn > 0)//0 is NULL
            {
                SpawnPinkShuriken();
            }
        }
    }

    /// <summary>
    /// Shared by both hands so they can split one bomb sequence; only the right hand fills it in
    /// Cast.
    /// </summary>
    static private int purpleBombsToSpawn = 0;
    /// <summary>
    /// Shared start time of the delay between bombs, so both hands wait on the same clock.
    /// </summary>
    static private float lastPurpleBombSpawnTime = 0;
    /// <summary>
    /// Per hand: how many bomb positions in a row fell more than 2 units from the player, used by
    /// ReturnPurpleBombPositionX.
    /// </summary>
    private int missedPositions = 0;

    private void SpawnPurpleBombs()
    {
        // The parity test splits bombs between hands: the right hand acts on an even remaining
        // count, the left on an odd one. The count goes down before the spawn, and the step that
        // reaches 0 ends the attack instead of spawning, so a count of 5 gives bombs at 4, 3 and 1
        // remaining, four in all.
        if (purpleBombsToSpawn > 0 && Time.time >= lastPurpleBombSpawnTime + tairaBoss.tairaData.purpleBombsDelayBetween)
        {
            if ((rightHand && purpleBombsToSpawn % 2 == 0) || (!rightHand && purpleBombsToSpawn % 2 != 0))
            {
                purpleBombsToSpawn--;

                if (purpleBombsToSpawn <= 0)
                {
                    // Moves the next allowed spawn far into the future so neither hand spawns
                    // again until Cast sets a new start time.
                    lastPurpleBombSpawnTime = Time.time + 999;
                    tairaBoss.handArray[0].SetCastTrigger();
                    tairaBoss.handArray[1].SetCastTrigger();
                }
                else
                {
                    lastPurpleBombSpawnTime = Time.time;

                    // The next landing point is stored in a static field on the bomb type, with x
                    // picked near the previous target and the player inside jadePillarLimitsX, at
                    // the bomb ground height.
                    TairaPurpleBomb.currentPurpleBombTarget = new Vector2(
                    ReturnPurpleBombPositionX(tairaBoss.tairaData.jadePillarLimitsX.x, tairaBoss.tairaData.jadePillarLimitsX.y, TairaPurpleBomb.currentPurpleBombTarget.x,
                    GameMaster.CurrentTargetForEnemiesList[0].position.x, tairaBoss.tairaData.purpleBombsMinDistanceFromPrevious),
                    tairaBoss.tairaData.purpleBombGroundHeight);

                    tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.purpleBombObj, auxPosition.position, Quaternion.Euler(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Returns an x at least minDistance from the previous one within [min, max], or the player's x
    /// after three straight misses. With min -10, max 10, previous 8 and minDistance 4, lowerBound
    /// is 4 and upperBound is clamped from 12 to 10, so only the lower side is open and the result
    /// is drawn from [-10, 4].
    /// </summary>
    private float ReturnPurpleBombPositionX(float min, float max, float previousValue, float playerPosition, float minDistance)
    {
        // Premia alcanzar al jugador solo si ha fallado muchas veces seguidas
        if (missedPositions > 2 && playerPosition >= min && playerPosition <= max && Mathf.Abs(playerPosition - previousValue) >= minDistance)
        {
            missedPositions = 0;
            return playerPosition;
        }

        // Calcula los límites dentro del intervalo válido
        float lowerBound = Mathf.Clamp(previousValue - minDistance, min, max);
        // The band from lowerBound to upperBound is the zone too close to the previous value;
        // results are drawn only outside it.
        float upperBound = Mathf.Clamp(previousValue + minDistance, min, max);

        // A side is open only if the band does not already touch that limit; a band clamped to the
        // edge leaves no room there.
        bool canGoLower = lowerBound > min;
        bool canGoUpper = upperBound < max;

        float result;

        if (!canGoLower && !canGoUpper)
        {
            // Reached when the band covers the whole range, which happens when 2 * minDistance
            // spans it; then the previous value is reused.
            result = previousValue;
        }
        else if (canGoLower && canGoUpper)
        {
            // With both sides open, each side gets half the chance no matter how wide it is.
            result = Random.value < 0.5f ? Random.Range(min, lowerBound) : Random.Range(upperBound, max);
        }
        else if (canGoLower)
        {
            result = Random.Range(min, lowerBound);
        }
        else
        {
            result = Random.Range(upperBound, max);
        }

        // Si el resultado se aleja mucho del jugador, incrementa el contador de errores
        if (Mathf.Abs(result - playerPosition) > 2f)
        {
            missedPositions++;
        }
        else
        {
            missedPositions = 0;
        }

        return result;
    }

    /// <summary>
    /// Shared list of the shurikens of the current volley: created or emptied by StartPinkShuriken,
    /// filled by SpawnPinkShuriken, and recalled after the hand repositions.
    /// </summary>
    static List<TairaPinkBullet> activeShurikenList;

    private float lastPinkWaveSpawnTime;
    private float lastPinkWaveAngle;
    /// <summary>
    /// Waves left in the current pink attack; Cast fills it and the spawners count it down to 0,
    /// which ends the attack.
    /// </summary>
    private int pinkWavesToSpawn = 0;

    /// <summary>
    /// Cast sets 4 waves and a start time far in the past. While more than one is left, a shuriken
    /// spawns every pinkShurikenDelayBetween: counts 4, 3 and 2 each spawn one. With one left the
    /// hand waits pinkShurikenDelayToReposition, then the count reaches 0 and the hand repositions,
    /// so three shurikens fly per attack.
    /// </summary>
    private void SpawnPinkShuriken()
    {
        if ((pinkWavesToSpawn > 1 && Time.time >= lastPinkWaveSpawnTime + tairaBoss.tairaData.pinkShurikenDelayBetween) || Time.time >= lastPinkWaveSpawnTime + tairaBoss.tairaData.pinkShurikenDelayToReposition)
        {
            pinkWavesToSpawn--;

            if (pinkWavesToSpawn <= 0)
            {
                // Parks the timer far ahead so no further wave fires while the reposition runs.
                lastPinkWaveSpawnTime = Time.time + 999;

                RepositionAndRecallProjectiles();
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_shuriken_cast, auxPosition.position);

                lastPinkWaveSpawnTime = Time.time;

                TairaPinkBullet.staticBulletType = TairaPinkBullet.TairaBulletType.shuriken;

                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.pinkCastObj, auxPosition.position, Quaternion.Euler(Vector3.zero));

                // Turns the shuriken half a turn from the hand's y rotation, with a random
                // whole-degree spin around z.
                float _pinkAngle = 180 + transform.rotation.eulerAngles.y;

                activeShurikenList.Add(tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.pinkBulletObj, auxPosition.position, Quaternion.Euler(0, _pinkAngle, (int)Random.Range(0, 360))).GetComponent<TairaPinkBullet>());
            }
        }
    }

    /// <summary>
    /// Looks for where to move the hand before recalling: for every pink bullet it casts a ray from
    /// the player away from that bullet, clips it to a box around the hand, and keeps the exit
    /// point farthest from the player. If no ray gives a point, the box corner farthest from the
    /// player is used instead. Only the first entry of the target list counts; with no target the
    /// hand's own position is returned.
    /// </summary>
    private Vector2 FindBestRepositionPosition(Vector2 xLimits, Vector2 yLimits)
    {
        // Boss e jogador
        if (GameMaster.CurrentTargetForEnemiesList == null || GameMaster.CurrentTargetForEnemiesList.Count == 0)
            return transform.position;

        var target = GameMaster.CurrentTargetForEnemiesList[0];
        Vector2 bossPos = transform.position;
        Vector2 playerPos = target.position;

        Vector2 mainBulletPos = bossPos;
        Vector2 direction = playerPos - bossPos;
        Vector2 backwardDir = direction.normalized;

        // Limites da arena
        float left = bossPos.x - xLimits.x * facingDirection;
        // The box is measured from the hand and mirrored by facingDirection, so for the right hand
        // left can be greater than right; the slab test below takes the min and max of each pair,
        // so the order does not matter there.
        float right = bossPos.x + xLimits.y * facingDirection;
        float bottom = bossPos.y - yLimits.x;
        float top = bossPos.y + yLimits.y;

        Vector2 best = bossPos;
        float maxDist = float.NegativeInfinity;
        bool found = false;

        Vector2 fallback = bossPos;

        // FindObjectsOfType searches the whole scene on every call and returns every active
        // TairaPinkBullet, both basic bullets and shurikens.
        TairaPinkBullet[] allPinkBullets = FindObjectsOfType<TairaPinkBullet>();
        foreach (TairaPinkBullet pink in allPinkBullets)
        {
            if (pink == null) continue; // Verifica null
            mainBulletPos = (Vector2)pink.transform.position;
            direction = playerPos - mainBulletPos;
            backwardDir = direction.normalized;

            float tMin = 0f;
            float tMax = Mathf.Infinity;

            // Limita tMax nas arestas dos eixos X e Y
            if (Mathf.Abs(backwardDir.x) < 0.0001f)
            {
                // O raio é praticamente vertical
                if (playerPos.x < left || playerPos.x > right)
                {
                    // Não existe interseção => bullet não afeta a arena
                    continue;
                }
                // Se dentro da faixa X já, ok
            }
            else
            {
                // Slab method: the distances along the ray at which it crosses the two x edges.
                // Example: player (0,0), bullet (-2,0), so the direction is (1,0); with left -5
                // and right 5 the distances are -5 and 5, tMin becomes max(0,-5)=0 and tMax 5.
                float tx1 = (left - playerPos.x) / backwardDir.x;
                float tx2 = (right - playerPos.x) / backwardDir.x;
                tMin = Mathf.Max(tMin, Mathf.Min(tx1, tx2));
                tMax = Mathf.Min(tMax, Mathf.Max(tx1, tx2));
            }

            // A ray with no y movement never crosses the y edges, so it is kept only if the player
            // is already between bottom and top.
            if (Mathf.Abs(backwardDir.y) < 0.0001f)
            {
                // O raio é praticamente horizontal
                if (playerPos.y < bottom || playerPos.y > top)
                {
                    continue;
                }
                // Se dentro da faixa Y, ok
            }
            else
            {
                float ty1 = (bottom - playerPos.y) / backwardDir.y;
                float ty2 = (top - playerPos.y) / backwardDir.y;
                tMin = Mathf.Max(tMin, Mathf.Min(ty1, ty2));
                tMax = Mathf.Min(tMax, Mathf.Max(ty1, ty2));
            }

            // Se o intervalo ficou (tMax <= 0 || no fim) inválido => pula bullet
            if (tMax <= 0f || tMin > tMax)
                continue;

            // Usa tMax como “maior distância deste bullet”
            float tHit = tMax;
            // The far exit point of the clipped ray. In the example above, with the player inside
            // the y range, the candidate is (5,0), 5 units from the player.
            Vector2 candidate = playerPos + backwardDir * tHit;

            // Verifica se é posição “válida” do boss
            if (!IsValidBossPosition(candidate))
                continue;

            // Calcula a distância até playerPos
            float dist = Vector2.Distance(candidate, playerPos);
            if (dist > maxDist)
            {
                maxDist = dist;
                best = candidate;
                found = true;
            }
        }

        // Se não achou nenhum candidato funcional, procura pelo canto mais afastado
        if (!found)
        {
            // Corners replace the hand's own position only if they are strictly farther from the
            // player.
            Vector2 cornerBest = fallback;
            float cornerDist = Vector2.Distance(fallback, playerPos);

            Vector2[] extracorners = { new Vector2(left, bottom), new Vector2(left, top), new Vector2(right, bottom), new Vector2(right, top) };
            foreach (var c in extracorners)
            {
                if (!IsValidBossPosition(c)) continue;
                float d = Vector2.Distance(c, playerPos);
                if (d > cornerDist)
                {
                    cornerDist = d;
                    cornerBest = c;
                }
            }
            return cornerBest;
        }

        return best;
    }

    /// <summary>
    /// Moves the hand to the reposition point, then recalls every shuriken of the volley toward
    /// auxPosition and ends the cast after pinkShurikenDelayToEnd.
    /// </summary>
    private void RepositionAndRecallProjectiles()
    {
        targetPos = FindBestRepositionPosition(tairaBoss.tairaData.pinkShurikenRepositionMaxDistanceX, tairaBoss.tairaData.pinkShurikenRepositionMaxDistanceY);

        // The usual travel time is handMoveBaseDuration plus distance times
        // handMoveDurationMultiplier, scaled here by the pink multiplier. With base 0.3,
        // multiplier 0.05 and a distance of 10, that is 0.8 s before the pink scaling. This tween
        // is not stored in currentTween.
        transform.DOMove(targetPos, (tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier) * tairaBoss.tairaData.pinkShurikenHandRepositionDurationMultiplier).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            foreach (TairaPinkBullet script in activeShurikenList)
            {
                script.ShurikenRecall(auxPosition.position);
            }

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_shuriken_recall, auxPosition.position);

            Invoke("SetCastTrigger", tairaBoss.tairaData.pinkShurikenDelayToEnd);
        });
    }
    /// <summary>
    /// Returns true for every position.
    /// </summary>
    private bool IsValidBossPosition(Vector2 pos)
    {
        return true;
    }

    /// <summary>
    /// Cast fills the count with a random number from the range plus one and a start time far in
    /// the past, so the first wave fires on the next frame. The step that reaches 0 ends the attack
    /// instead of spawning, so with a range of 3 to 5 the count is 4 to 6 and 3 to 5 waves are
    /// spawned.
    /// </summary>
    private void SpawnPinkBullets()
    {

        if (Time.time >= lastPinkWaveSpawnTime + tairaBoss.tairaData.pinkBulletDelayBetweenWaves)
        {
            pinkWavesToSpawn--;
            if (pinkWavesToSpawn <= 0)
            {
                lastPinkWaveSpawnTime = Time.time + 999;
                SetCastTrigger();
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_cast, auxPosition.position);

                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.pinkCastObj, auxPosition.position, Quaternion.Euler(Vector3.zero));

                // Each wave turns the ring 35 degrees from the last one, so the gaps do not line
                // up wave after wave.
                lastPinkWaveAngle += 35;

                float _pinkAngle = lastPinkWaveAngle;

                lastPinkWaveSpawnTime = Time.time;

                Vector3 posa = Vector3.zero;

                TairaPinkBullet.staticBulletType = TairaPinkBullet.TairaBulletType.basicBullet;

                // Six bullets 60 degrees apart on a circle of radius pinkBulletDistanceFromCenter
                // around auxPosition, each turned to its own angle. With the ring at 45, bullets
                // sit at 45, 105, 165, 225, 285 and 345.
                for (int i = 0; i < 6; i++)
                {
                    posa.Set(auxPosition.position.x + Mathf.Cos(_pinkAngle * Mathf.Deg2Rad) * tairaBoss.tairaData.pinkBulletDistanceFromCenter, auxPosition.position.y + Mathf.Sin(_pinkAngle * Mathf.Deg2Rad) * tairaBoss.tairaData.pinkBulletDistanceFromCenter, 0);

                    tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.pinkBulletObj, posa, Quaternion.Euler(0, 0, _pinkAngle));
                    _pinkAngle += 360 / 6;
                }

            }
        }
    }

    /// <summary>
    /// Start time of the delay between vine waves; a value far in the future parks the spawner.
    /// </summary>
    private float lastGreenVinesSpawnTime;
    /// <summary>
    /// Number of vine waves done so far, counting Cast's first vine as 1; it also sets how far out
    /// the next pair is placed.
    /// </summary>
    private int greenVinesSpawnedCount;
    /// <summary>
    /// x of Cast's first vine; every later pair is placed on both sides of it.
    /// </summary>
    private float greenVineFirstPosX;

    //SPAWNS WALLS OF THORNS, THIS FUNCTION IS CALLED FROM UPDATE
    private void SpawnGreenVines()
    {
        if (Time.time >= lastGreenVinesSpawnTime + tairaBoss.tairaData.greenVineDelayBetweenWaves)
        {
            // The pair for count n sits n * greenVineDistanceBetween on each side of the first
            // vine. With the first vine at 2 and a spacing of 3, count 1 places vines at 5 and -1
            // and count 2 at 8 and -4.
            workVector.Set(greenVineFirstPosX + tairaBoss.tairaData.greenVineDistanceBetween * greenVinesSpawnedCount, tairaBoss.tairaData.greenVineSpawnHeight);
            // 90 + 90 * (±1) gives a y rotation of 0 or 180 at random, so each vine faces either
            // way.
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.greenVineObj, workVector, Quaternion.Euler(0, 90 + 90 * (UnityEngine.Random.value < 0.5 ? -1 : 1), 0));

            workVector.Set(greenVineFirstPosX - tairaBoss.tairaData.greenVineDistanceBetween * greenVinesSpawnedCount, tairaBoss.tairaData.greenVineSpawnHeight);
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.greenVineObj, workVector, Quaternion.Euler(0, 90 + 90 * (UnityEngine.Random.value < 0.5 ? -1 : 1), 0));

            greenVinesSpawnedCount++;

            // With greenVineAddedWaves = 3, the counts 1 and 2 each spawn a pair and reach 3 here,
            // which ends the cast: two pairs after the first vine.
            if (greenVinesSpawnedCount >= tairaBoss.tairaData.greenVineAddedWaves)
            {
                //SET TIME TO MAX
                lastGreenVinesSpawnTime = Time.time + 999;
                SetCastTrigger();
            }
            else
            {
                lastGreenVinesSpawnTime = Time.time;
            }
        }
    }

    /// <summary>
    /// StartYellowJewels parks this far in the future and Cast sets it far in the past, so the
    /// first jewel fires on the frame after Cast.
    /// </summary>
    private float lastYellowJewelSpawnTime;
    private int yellowJewelsSpawnedCount;
    /// <summary>
    /// Wait before the next tick: random within yellowJewelsDelayBetweenSpawn after the first two
    /// jewels, the upper bound after the third.
    /// </summary>
    private float currentYellowJewelSpawnDelay;

    //SPAWNS YELLLOW JEWELS, THIS FUNCTION IS CALLED FROM UPDATE
    private void SpawnYellowJewels()
    {
        // Each tick raises the count: counts 1 to 3 spawn a jewel, and count 4 ends the cast, so
        // three jewels appear per attack and the longest delay comes before the end.
        if (Time.time >= lastYellowJewelSpawnTime + currentYellowJewelSpawnDelay)
        {
            lastYellowJewelSpawnTime = Time.time;
            yellowJewelsSpawnedCount++;

            if (yellowJewelsSpawnedCount >= 4)
            {
                SetCastTrigger();
            }
            else
            {
                // The spawn x is mirrored by facing, so the jewels enter from the side opposite
                // the hand's facing.
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.yellowJewelObj,
                new Vector2(-tairaBoss.tairaData.yellowJewelSpawnPosition.x * facingDirection, tairaBoss.tairaData.yellowJewelSpawnPosition.y),
                Quaternion.Euler(0, 180 + 180 * facingDirection, 0));

                if (yellowJewelsSpawnedCount == 3)
                {
                    currentYellowJewelSpawnDelay = tairaBoss.tairaData.yellowJewelsDelayBetweenSpawn.y;
                }
                else
                {
                    currentYellowJewelSpawnDelay = UnityEngine.Random.Range(tairaBoss.tairaData.yellowJewelsDelayBetweenSpawn.x, tairaBoss.tairaData.yellowJewelsDelayBetweenSpawn.y);
                }
            }
        }
    }
    /// <summary>
    /// Catches the red projectile: it is parented to this hand and snapped to the hold offset, the
    /// shared direction is flipped and the redirect count goes up; then the hand pulls back and
    /// pushes forward like the first throw in Cast.
    /// </summary>
    private void RedirectRedProjectile()//THIS FUNCTION IS CALLED FROM UPDATE
    {
        redProjectileRef.transform.parent = transform;

        Vector2 projectileSpawnPosition = new Vector2(transform.position.x + tairaBoss.tairaData.redProjectileSpawnOffsets.x * facingDirection, transform.position.y + tairaBoss.tairaData.redProjectileSpawnOffsets.y);
        // Snapping to the hand's offset puts each throw's start at a fixed point relative to the
        // hand, wherever the projectile was caught.
        redProjectileRef.transform.position = projectileSpawnPosition;

        // Flipping the shared direction makes the other hand's catch test in Update start watching
        // for the projectile.
        TairaRedProjectile.projectileDirection *= -1;
        TairaRedProjectile.newAttack = true;
        TairaRedProjectile.consecutiveRedirects++;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_scythe_catch, auxPosition.position);

        redProjectileRef.StartSoundLoopStopped();

        KillTweenIfNotNull();
        // The forward push waits redProjectileBaseAntecipation plus redProjectileAntecipationStep
        // per redirect. With base 0.4 and step 0.1, the third redirect waits 0.7 s before the
        // throw.
        currentTween = transform.DOMoveX(transform.position.x - tairaBoss.tairaData.redProjectileHandGoBackDistance * facingDirection, tairaBoss.tairaData.redProjectileHandGoBackDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.redProjectileHandGoForthDistance * facingDirection, tairaBoss.tairaData.redProjectileHandGoForthDuration).SetDelay(tairaBoss.tairaData.redProjectileBaseAntecipation + tairaBoss.tairaData.redProjectileAntecipationStep * TairaRedProjectile.consecutiveRedirects).SetEase(Ease.OutCubic).OnStart(() =>
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_scythe_push, auxPosition.position);

                redProjectileRef.StartSoundLoopMoving();
                // Unparenting as the push starts is what lets the projectile fly free and makes it
                // catchable again in Update.
                redProjectileRef.transform.parent = null;

                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.redProjectileShakeIntensityAndDuration.x, tairaBoss.tairaData.redProjectileShakeIntensityAndDuration.y, 1);
            }).OnComplete(() =>
            {
                //CHECK RETURN NUMBER
                if (TairaRedProjectile.consecutiveRedirects >= redProjectileReturnCount)
                {
                    redProjectileRef = null;
                    tairaBoss.SetRedProjectileCooldown();
                    tairaBoss.handArray[0].SetCastTrigger();
                    tairaBoss.handArray[1].SetCastTrigger();
                }
                else
                {
                    //HAND RETURN TO REST POSITION
                    targetPos.Set(tairaBoss.tairaData.redProjectileHandPosition.x * facingDirection * -1, tairaBoss.tairaData.redProjectileHandPosition.y, 0);
                    float _tweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;

                    currentTween = transform.DOMove(targetPos, _tweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
                    {
                        currentTween = null;
                    });
                }
            });
        });
    }

    /// <summary>
    /// Cancelling first stops an earlier delayed Invoke of this method from firing the trigger a
    /// second time after it has been fired directly.
    /// </summary>
    public void SetCastTrigger()
    {
        CancelInvoke("SetCastTrigger");
        anim.SetTrigger("castTrigger");
    }

    /// <summary>
    /// Both hands move to the knives position, right hand at +x; the cast on arrival reaches Cast,
    /// where only the right hand spawns the rain and starts the countdown.
    /// </summary>
    public void StartRedExecution()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
        isAttacking = true;
        currentState = TairaHandState.red_execution;

        //TWEEN TO POSITION
        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }
    /// <summary>
    /// Used both to open the red projectile attack and, from Cast, to bring the other hand into its
    /// catch pose.
    /// </summary>
    public void StartRedProjectile()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
        isAttacking = true;
        currentState = TairaHandState.red_projectile;

        //TWEEN TO POSITION
        targetPos.Set(tairaBoss.tairaData.redProjectileHandPosition.x * facingDirection * -1, tairaBoss.tairaData.redProjectileHandPosition.y, 0);
        float _translationTweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;
        KillTweenIfNotNull();

        currentTween = transform.DOMove(targetPos, _translationTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });

        KillRotationTweenIfNotNull();

        //ROTATION
        currentRotationTween = transform.DORotate(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, tairaBoss.tairaData.redProjectileHandPosition.z), _translationTweenDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentRotationTween = null;
        });
    }
    public void StartCyanArrows()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;
        currentState = TairaHandState.cyan_arrows;

        //TWEEN TO POSITION
        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * facingDirection * -1, tairaBoss.tairaData.knivesHandPosition.y, 0);
        float _translationTweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, _translationTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }
    public void StartOrangeMeteors()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;
        currentState = TairaHandState.orange_meteors;

        //TWEEN TO POSITION
        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * facingDirection * -1, tairaBoss.tairaData.knivesHandPosition.y, 0);
        float _translationTweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, _translationTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // Cleared when the hand arrives and set again by ReturnToRestPosition, so it is false
            // for the length of the meteor cast.
            tairaBoss.OrangeRocksFalling = false;
            currentTween = null;
            SetCastTrigger();
        });
    }
    private float lastMeteorTime;
    private int orangeMeteorRemaining;

    /// <summary>
    /// Cast picks the meteor count from orangeMeteorMinAndMaxCount and stamps the start time; one
    /// meteor falls every orangeMeteorDelayBetween until none are left.
    /// </summary>
    private void SpawnOrangeMeteors()
    {
        if (orangeMeteorRemaining > 0)
        {
            if (Time.time >= lastMeteorTime + tairaBoss.tairaData.orangeMeteorDelayBetween)
            {
                lastMeteorTime = Time.time;

                orangeMeteorRemaining--;

                // Each meteor spawns at the fixed spawn height, orangeMeteorDistanceToHitGround
                // behind the target's x on the facing axis, plus a random offset within
                // orangeMeteorSpawnMaxVariation.
                Vector2 meteorSpawnPosition = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x - tairaBoss.tairaData.orangeMeteorDistanceToHitGround * facingDirection + UnityEngine.Random.Range(-tairaBoss.tairaData.orangeMeteorSpawnMaxVariation, tairaBoss.tairaData.orangeMeteorSpawnMaxVariation), tairaBoss.tairaData.orangeMeteorSpawnHeight);
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.orangeMeteorObj, meteorSpawnPosition, Quaternion.Euler(0, 90 - 90 * facingDirection, tairaBoss.tairaData.orangeMeteorAngle));

                // The last meteor starts the cooldown, ends the cast and fades the loop sound
                // started in Cast.
                if (orangeMeteorRemaining <= 0)
                {
                    tairaBoss.OrangeMeteorsCooldownStartTime = Time.time;
                    SetCastTrigger();
                    FadeCastLoopParticles();
                }
            }
        }
    }
    private float lastJadeCometTime;
    private int jadeRemainingComets;

    /// <summary>
    /// JadeSendOrbsUp sets the count to the number of orbs; the orbs go up one per delay from the
    /// last index down to 0, so three orbs go up in the order 2, 1, 0.
    /// </summary>
    private void SpawnJadeComets()
    {
        if (jadeRemainingComets > 0)
        {
            if (Time.time >= lastJadeCometTime + tairaBoss.tairaData.jadeCometsDelayBetween)
            {
                lastJadeCometTime = Time.time;

                jadeRemainingComets--;

                tairaBoss.jadeOrbs[jadeRemainingComets].GoUp();

                if (jadeRemainingComets <= 0)
                {
                    // After the last orb, the cleanup waits jadeCometsDelayToEnd so the comets can
                    // play out.
                    Invoke("EndJadeComets", tairaBoss.tairaData.jadeCometsDelayToEnd);
                }
            }
        }
    }

    /// <summary>
    /// Puts the orb parent back, returns every orb to the pool, empties the list, starts the jade
    /// cooldown and ends the cast.
    /// </summary>
    private void EndJadeComets()
    {
        tairaBoss.JadeRotatingObjParent.transform.position = tairaBoss.tairaData.jadeRotatingObjPosition;
        for (int i = 0; i < tairaBoss.jadeOrbs.Count; i++)
        {
            tairaBoss.jadeOrbs[i].ReturnToPool();
        }
        tairaBoss.jadeOrbs.Clear();
        tairaBoss.JadeCometsCooldownStartTime = Time.time;
        SetCastTrigger();
    }

    /// <summary>
    /// Runs cyanArrowDelayAfterTrail after Cast drew the trail: workVector holds the trail origin
    /// and workFloat the aim angle in radians.
    /// </summary>
    private void ShootCyanArrow()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrow, workVector);

        // Moves the origin by cyanArrowSpawnBackDistance along the aim direction before spawning,
        // and turns the arrow to the aim angle in degrees.
        workVector.Set(workVector.x + Mathf.Cos(workFloat) * tairaBoss.tairaData.cyanArrowSpawnBackDistance, workVector.y + Mathf.Sin(workFloat) * tairaBoss.tairaData.cyanArrowSpawnBackDistance);
        tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.cyanArrowObj, workVector, Quaternion.Euler(0, 0, workFloat * Mathf.Rad2Deg));

        SetCastTrigger();
    }

    public void StartJadeComets()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;
        currentState = TairaHandState.jade_comets;
        // Jade projectiles stay off for the whole attack; ReturnToRestPosition turns them back on.
        tairaBoss.CanUseJadeProjectiles = false;

        //TWEEN TO POSITION
        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * facingDirection * -1, tairaBoss.tairaData.knivesHandPosition.y, 0);
        float _translationTweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, _translationTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// Fires the cast at once and schedules PurpleSummonCast after purpleSummonHandHoverDuration;
    /// until then the hand follows the player above the ground.
    /// </summary>
    public void StartPurpleSummon()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        // Must be false so the follow tween retargets and Update restarts the approach if it ends
        // early.
        dashing = false;
        currentState = TairaHandState.purple_summon;
        SetCastTrigger();
        Invoke("PurpleSummonCast", tairaBoss.tairaData.purpleSummonHandHoverDuration);

        //HAND FOLLOW PLAYER
        GoToPurpleSummonStartPosition();
    }

    public void StartPurpleBombs()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.purple_bombs;

        //TWEEN TO POSITION
        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * facingDirection * -1, tairaBoss.tairaData.knivesHandPosition.y, 0);
        float _translationTweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, _translationTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }
    public void StartYellowMandalaBombs()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.yellow_mandalas;
        handIsOnPosition = false;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// Aims the hand so auxPosition, not the hand, sits over the target: hand x = target x - aux
    /// local x * facing, at purpleSummonHandHoverHeight.
    /// </summary>
    private void GoToPurpleSummonStartPosition()
    {
        KillTweenIfNotNull();
        targetPos = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x - auxPosition.localPosition.x * facingDirection, tairaBoss.tairaData.purpleSummonHandHoverHeight);

        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            if (!dashing)
            {
                potentialPos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - auxPosition.localPosition.x * facingDirection, tairaBoss.tairaData.purpleSummonHandHoverHeight, 0);
                // Retargets only when the target moves at least
                // handTargetMinTargetDistanceToAdjust, so small moves do not restart the tween
                // every frame.
                if (currentTween != null && Vector2.Distance(potentialPos, targetPos) >= tairaBoss.tairaData.handTargetMinTargetDistanceToAdjust)
                {
                    targetPos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - auxPosition.localPosition.x * facingDirection, tairaBoss.tairaData.purpleSummonHandHoverHeight, 0);
                    // ChangeEndValue with the snap flag restarts the tween from the hand's current
                    // position with a new travel time for the new distance.
                    currentTween.ChangeEndValue(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier, true).SetEase(Ease.OutSine);
                }
            }
        }).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    /// <summary>
    /// Stops the follow by setting dashing and killing the tween, spawns the summon at auxPosition
    /// and fires the trigger that ends the cast.
    /// </summary>
    private void PurpleSummonCast()
    {
        dashing = true;
        KillTweenIfNotNull();
        tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.purpleSummonObj, auxPosition.position, Quaternion.Euler(0, 0, 0));
        SetCastTrigger();
    }

    /// <summary>
    /// The blue cut starts from the rest position, so the gesture distances in Cast are measured
    /// from there.
    /// </summary>
    public void StartBlueCut()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.blue_cut;

        //TWEEN TO POSITION
        targetPos = defaultPos;
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// Unlike most Start methods, arrival does not fire the cast; Update fires it once both hands
    /// have stopped moving.
    /// </summary>
    public void StartBlueSpear()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;
        dashing = false;
        currentState = TairaHandState.blue_spear;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        PreparingForBlueSpear = true;

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
    }
    /// <summary>
    /// Shared by the yellow mirror and yellow mandala attacks as the "ready" flag Update waits on
    /// for both hands.
    /// </summary>
    private bool handIsOnPosition;
    /// <summary>
    /// Both hands move to mirrored start positions; the flag goes up on arrival and Update then
    /// lets the hand on the player's side cast.
    /// </summary>
    public void StartYellowMirror()
    {
        handIsOnPosition = false;
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;


        currentState = TairaHandState.yellow_mirror;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.yellowMirrorStartPosition.x * _direction, tairaBoss.tairaData.yellowMirrorStartPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            handIsOnPosition = true;
        });
    }

    public void StartYellowSword()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.yellow_sword;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// The jewel timer is parked until Cast releases it, and the shared jewel direction is set from
    /// this hand's facing.
    /// </summary>
    public void StartYellowJewels()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.yellow_jewels;

        lastYellowJewelSpawnTime = Time.time + 999;
        TairaYellowJewel.jewelsDirection = facingDirection;

        yellowJewelsSpawnedCount = 0;

        targetPos.Set(-tairaBoss.tairaData.knivesHandPosition.x * facingDirection, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// Second half of the sword gesture: a quick move up by the blue-cut gesture length with an
    /// out-circ ease.
    /// </summary>
    public void YellowSwordHandGesture2()
    {

        currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    public void StartGreenWarrior()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.green_warrior;

        targetPos.Set(-tairaBoss.tairaData.knivesHandPosition.x * facingDirection, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    public void StartGreenVines()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        // Reset before the state changes, so Update's spawner stays idle until Cast places the
        // first vine.
        greenVinesSpawnedCount = 0;
        currentState = TairaHandState.green_vines;

        targetPos.Set(-tairaBoss.tairaData.knivesHandPosition.x * facingDirection, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    public void StartPinkBullets()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.pink_bullets;

        targetPos.Set(-tairaBoss.tairaData.pinkBulletsHandPosition.x * facingDirection, tairaBoss.tairaData.pinkBulletsHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    /// <summary>
    /// Uses the pink bullet hand position too; only the shuriken list setup differs from
    /// StartPinkBullets.
    /// </summary>
    public void StartPinkShuriken()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        // The list is static, so the first attack creates it and later attacks empty the previous
        // volley.
        if (activeShurikenList == null)
        {
            activeShurikenList = new List<TairaPinkBullet>();
        }
        else
        {
            activeShurikenList.Clear();
        }

        currentState = TairaHandState.pink_shuriken;

        targetPos.Set(-tairaBoss.tairaData.pinkBulletsHandPosition.x * facingDirection, tairaBoss.tairaData.pinkBulletsHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    public void StartBrownMonolith()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.brown_monolith;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }

    public void StartKnives()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.knives;

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }



    /// <summary>
    /// How many redirects the current red projectile chain may have; Cast computes it from the
    /// boss's health and both hands read it.
    /// </summary>
    static private int redProjectileReturnCount = 0;
    /// <summary>
    /// Seconds the red execution has been charging; -1 marks the execution as finished or
    /// cancelled.
    /// </summary>
    private float redExecutionCounter;
    /// <summary>
    /// Particle systems of the pooled rain object; their parent is returned to the pool when the
    /// hand reaches rest.
    /// </summary>
    private ParticleSystem[] redRainParticles;

    /// <summary>
    /// Keeps at most one looping event per hand: a valid previous instance is stopped and released
    /// before the new one is created, started and attached to this object so it follows the hand.
    /// </summary>
    private void StartNewSoundInstance(EventReference refa)
    {
        if (currentSoundInstance.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(currentSoundInstance);
        }

        currentSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(refa);

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(currentSoundInstance, gameObject);
        currentSoundInstance.start();
    }

    /// <summary>
    /// Every state plays the open-hand sound; only the knives state adds the loop particles,
    /// parented to auxPosition, and a loop sound.
    /// </summary>
    public void SurgeCastLoopParticles()
    {
        PlayCastOpenHandSound();

        if (currentState == TairaHandState.knives)
        {
            particlesRef = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.castLoopParticlesObj, auxPosition.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), auxPosition).GetComponentsInChildren<ParticleSystem>();
            StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_knivesLoopSound);
        }
    }
    ParticleSystem[] particlesRef;

    /// <summary>
    /// Used for both the knives loop particles and the sweep particles, since both are stored in
    /// particlesRef. The sound stops with a fade only for knives and orange meteors.
    /// </summary>
    public void FadeCastLoopParticles()
    {
        if (currentState == TairaHandState.knives || currentState == TairaHandState.orange_meteors)
        {
            if (currentSoundInstance.isValid())
            {
                currentSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
            }
        }


        if (particlesRef != null)
        {
            for (int i = 0; i < particlesRef.Length; i++)
            {
                particlesRef[i].Stop();
            }

            // Restarting the pool timer on the particles' parent gives the stopped systems time to
            // fade before the object returns to the pool.
            if (particlesRef[0].GetComponentInParent<ReturnToTairaPoolScript>() != null)
            {
                particlesRef[0].GetComponentInParent<ReturnToTairaPoolScript>().ResetReturnToPoolTimer();
            }

            // Clearing the reference makes a second call leave the particles alone.
            particlesRef = null;
        }
    }

    /// <summary>
    /// Invoked from Cast once the orb parent has reached the hand; setting the count starts
    /// SpawnJadeComets in Update.
    /// </summary>
    private void JadeSendOrbsUp()
    {
        jadeRemainingComets = tairaBoss.jadeOrbs.Count;
    }

    /// <summary>
    /// Chosen in Cast's blue cut branch and read later by SummonBlueCut.
    /// </summary>
    private bool blueVerticalCut;

    /// <summary>
    /// Runs blueCutDelayAfterGesture after the gesture; the spawn position in workVector was set
    /// just before the Invoke.
    /// </summary>
    private void SummonBlueCut()
    {
        if (blueVerticalCut)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_blue_cut_vertical, workVector);

            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.blueCutObj, workVector, Quaternion.Euler(0, 90 + 90 * facingDirection, -90));
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_blue_cut_horizontal, workVector);

            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.blueCutObj, workVector, Quaternion.Euler(0, 90 - 90 * facingDirection, 0));

        }
    }

    public void StartBrownStartDust()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        currentState = TairaHandState.brown_startDust;

        //TWEEN TO POSITION

        int _direction;
        if (rightHand)
        {
            _direction = 1;
        }
        else
        {
            _direction = -1;
        }

        targetPos.Set(tairaBoss.tairaData.knivesHandPosition.x * _direction, tairaBoss.tairaData.knivesHandPosition.y, 0);
        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
            SetCastTrigger();
        });
    }


    /// <summary>
    /// Begins the super smash wind-up: the loop sound, a camera shake, the brown flash and a rise
    /// by brownSuperSmashAddedHeight.
    /// </summary>
    public void BrownSuperSmashPrepare()
    {
        StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_rageSmash);
        currentState = TairaHandState.brown_superSmash;

        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.brownSuperSmashAntecipationShakeValues.x, tairaBoss.tairaData.brownSuperSmashAntecipationShakeValues.y, 1);
        // Starts the countdown at the last key's time, so Update plays the curve from its end back
        // to time 0.
        curveTime = tairaBoss.tairaData.brownSuperSmashHandFlashCurve.keys[tairaBoss.tairaData.brownSuperSmashHandFlashCurve.keys.Length - 1].time;

        material.SetColor("_AddedColor", tairaBoss.tairaData.brownSuperSmashHandFlashColor);
        material.SetFloat("_AddedColorFade", tairaBoss.tairaData.brownSuperSmashHandFlashCurve.Evaluate(curveTime));
        // While set, Update uses the brown curve and TakeHit skips its own flash, so a hit cannot
        // cut the wind-up flash short.
        brownHandFlash = true;

        KillTweenIfNotNull();
        currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.brownSuperSmashAddedHeight, tairaBoss.tairaData.brownSuperSmashUpDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
    }
    /// <summary>
    /// Setting dashing stops any follow retargeting, and clearing the list lets every target be hit
    /// once in this drop.
    /// </summary>
    public void BrownSuperSmashDown()
    {
        dashing = true;
        hitboxIsActive = true;
        damagedReferenceList.Clear();

        KillTweenIfNotNull();
        currentTween = transform.DOMoveY(tairaBoss.tairaData.smashGroundHeight, tairaBoss.tairaData.smashTweenDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentTween = null;

            GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.brownSuperSmashImpactShakeValues.x, tairaBoss.tairaData.brownSuperSmashImpactShakeValues.y, 2);
            // The blast spawns at auxPosition's x but at the fixed brownRageBlastHeight.
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.brownRageBlastObj, new Vector2(auxPosition.position.x, tairaBoss.tairaData.brownRageBlastHeight), Quaternion.Euler(0, 0, 0));
        });
    }

    private bool brownHandFlash;
    private bool redPhantomBlink;

    /// <summary>
    /// Runs the action of the current attack; most branches either spawn at once or set counters
    /// and timestamps that Update's spawners then read.
    /// </summary>
    public void Cast()
    {
        if (currentState == TairaHandState.knives)
        {
            tairaBoss.knivesParent.transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, tairaBoss.tairaData.knivesParentStartRotation));
            // Sets the knife count on the knives parent from knivesMinAndMaxCount before
            // activating it.
            TairaKnivesParent.currentMaxKnives = (int)UnityEngine.Random.Range(tairaBoss.tairaData.knivesMinAndMaxCount.x, tairaBoss.tairaData.knivesMinAndMaxCount.y + 1);
            tairaBoss.knivesParent.gameObject.SetActive(true);
        }
        else if (currentState == TairaHandState.yellow_jewels)
        {
            // Moves the parked timer far into the past so SpawnYellowJewels fires on the next
            // frame.
            lastYellowJewelSpawnTime = Time.time - 999;
        }
        else if (currentState == TairaHandState.yellow_sword)
        {
            // Aims from auxPosition at the first target; the +90 degrees on z turns the sword to
            // match its sprite.
            float _angle = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - auxPosition.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - auxPosition.position.x);
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.yellowSwordObj, auxPosition.position, Quaternion.Euler(0, 0, _angle * Mathf.Rad2Deg + 90));
            Invoke("SetCastTrigger", tairaBoss.tairaData.yellowSwordDelayToEnd);
        }
        else if (currentState == TairaHandState.yellow_mirror)
        {
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.yellowMirrorObj, auxPosition.position, Quaternion.Euler(0, 0, 180), transform);

            // The push along x uses an InOutBack ease; when it ends, this hand's cast ends and the
            // handArray entry chosen by rightHand (0 for the right hand, 1 for the left) goes back
            // to rest.
            currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.yellowMirrorHandTweenDistanceAndDuration.x * facingDirection, tairaBoss.tairaData.yellowMirrorHandTweenDistanceAndDuration.y).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                SetCastTrigger();
                int _index;
                if (rightHand)
                {
                    _index = 0;
                }
                else
                {
                    _index = 1;
                }
                tairaBoss.handArray[_index].ReturnToRestPosition();
            });
        }
        else if (currentState == TairaHandState.yellow_mandalas)
        {
            handIsOnPosition = true;
        }
        else if (currentState == TairaHandState.blue_spear)
        {
            KillTweenIfNotNull();
            // Both hands play the gesture, but only the boss's attacking hand spawns the spear, so
            // one spear appears per cast.
            if (tairaBoss.handArray[tairaBoss.attackingHandIndex] == this)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_blue_handMove_dual, tairaBoss.transform.position);

                if (firstBlueSpear && GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
                {
                    int _direction;
                    // For the very first spear the strike is offset away from the player, on the
                    // side toward the arena middle. A player at x = 3 gets _direction -1 and a
                    // spear at 3 - blueSpearMaxTargetOffsetX.
                    if (GameMaster.playerStaticRef.transform.position.x >= 0)//if player is on the right side
                    {
                        _direction = -1;
                    }
                    else
                    {
                        _direction = 1;
                    }

                    workVector.Set(GameMaster.playerStaticRef.transform.position.x + tairaBoss.tairaData.blueSpearMaxTargetOffsetX * _direction, tairaBoss.tairaData.blueSpearStartHeight);
                }
                else
                {
                    workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, tairaBoss.tairaData.blueSpearStartHeight);
                }
                firstBlueSpear = false;
                // Every spear x is clamped to the jade pillar limits.
                workVector.Set(Mathf.Clamp(workVector.x, tairaBoss.tairaData.jadePillarLimitsX.x, tairaBoss.tairaData.jadePillarLimitsX.y), workVector.y);
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.blueSpearObj, workVector, Quaternion.Euler(0, 0, 90));
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_blue_vortex, workVector);
            }
            // Two chained y moves: the first over blueSpearDelayForAttack, then the quick second
            // one; the cast ends when the second finishes.
            currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.blueCutGestureFirstLengthAndDuration.x, tairaBoss.tairaData.blueSpearDelayForAttack).SetEase(Ease.InSine).OnComplete(() =>
            {
                currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
                {
                    currentTween = null;
                    SetCastTrigger();
                });
            }
            );
        }
        else if (currentState == TairaHandState.blue_cut)
        {
            KillTweenIfNotNull();
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_blue_handMove_single, transform.position);

            // A coin flip picks the cut: 0 a horizontal cut at the fixed horizontal position, 1 a
            // vertical cut at the target's x.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.blueCutGestureFirstLengthAndDuration.x * facingDirection, tairaBoss.tairaData.blueCutGestureFirstLengthAndDuration.y).SetEase(Ease.InSine).OnComplete(() =>
                {
                    // The cut spawns blueCutDelayAfterGesture after this point while the hand
                    // finishes its swing and returns.
                    workVector = tairaBoss.tairaData.blueCutHorizontalPosition;
                    blueVerticalCut = false;
                    Invoke("SummonBlueCut", tairaBoss.tairaData.blueCutDelayAfterGesture);


                    currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x * facingDirection, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
                    {
                        currentTween = transform.DOMoveX(transform.position.x - tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x * facingDirection, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
                        {
                            currentTween = null;
                            SetCastTrigger();
                        });
                    }
                    );
                }
                );
            }
            else
            {
                currentTween = transform.DOMoveY(transform.position.y - tairaBoss.tairaData.blueCutGestureFirstLengthAndDuration.x, tairaBoss.tairaData.blueCutGestureFirstLengthAndDuration.y).SetEase(Ease.InSine).OnComplete(() =>
                {
                    workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, tairaBoss.tairaData.blueCutVerticalPositionY);

                    blueVerticalCut = true;
                    Invoke("SummonBlueCut", tairaBoss.tairaData.blueCutDelayAfterGesture);

                    currentTween = transform.DOMoveY(transform.position.y - tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
                    {
                        currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.x, tairaBoss.tairaData.blueCutGestureSecondLengthAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
                        {
                            currentTween = null;
                            SetCastTrigger();
                        });
                    }
                    );
                }
                );
            }
        }
        else if (currentState == TairaHandState.jade_comets)
        {
            Vector2 originPosition = new Vector2(transform.position.x + tairaBoss.tairaData.cyanArrowSpawnOffsets.x * facingDirection, transform.position.y + tairaBoss.tairaData.cyanArrowSpawnOffsets.y);

            // The woosh sound is chosen by how many orbs there are: three, two, or any other
            // count.
            if (tairaBoss.jadeOrbs.Count == 3)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_woosh_3, transform.position);
            }
            else if (tairaBoss.jadeOrbs.Count == 2)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_woosh_2, transform.position);
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_woosh_1, transform.position);
            }

            // This tween moves the orb parent, not the hand, but stored in currentTween it still
            // keeps Update from treating the hand as idle until the orbs arrive.
            currentTween = tairaBoss.JadeRotatingObjParent.transform.DOMove(originPosition, tairaBoss.tairaData.jadeCometOrbParentTweenDuration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                currentTween = null;

                Invoke("JadeSendOrbsUp", tairaBoss.tairaData.jadeCometDelayToOrbsUp);
            });
        }
        else if (currentState == TairaHandState.purple_bombs)
        {
            // Only the right hand starts the sequence: a full count, the first target at the
            // player, and a start time of now, so the first bomb comes after one delay.
            if (rightHand)
            {
                purpleBombsToSpawn = tairaBoss.tairaData.purpleBombsCount;
                TairaPurpleBomb.currentPurpleBombTarget = GameMaster.playerStaticRef.transform.position;
                lastPurpleBombSpawnTime = Time.time;
            }
        }
        else if (currentState == TairaHandState.orange_meteors)
        {
            StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_meteor_cast);

            lastMeteorTime = Time.time;
            // Resetting lastMeteorTime makes the first meteor wait one orangeMeteorDelayBetween
            // after the cast.
            orangeMeteorRemaining = (int)UnityEngine.Random.Range(tairaBoss.tairaData.orangeMeteorMinAndMaxCount.x, tairaBoss.tairaData.orangeMeteorMinAndMaxCount.y + 1);
        }
        else if (currentState == TairaHandState.cyan_arrows)
        {
            Vector2 originPosition = new Vector2(transform.position.x + tairaBoss.tairaData.cyanArrowSpawnOffsets.x * facingDirection, transform.position.y + tairaBoss.tairaData.cyanArrowSpawnOffsets.y);
            // Angle in radians from the arrow origin to the target; it is stored in workFloat with
            // the origin so ShootCyanArrow can reuse them after the delay.
            float _angle = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - originPosition.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - originPosition.x);

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_cyan_arrow_cast, auxPosition.position);
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.cyanTrailObj, originPosition, Quaternion.Euler(0, 0, _angle * Mathf.Rad2Deg));
            workFloat = _angle;
            workVector = originPosition;
            Invoke("ShootCyanArrow", tairaBoss.tairaData.cyanArrowDelayAfterTrail);
        }
        else if (currentState == TairaHandState.red_execution)
        {
            if (rightHand)
            {
                // The rain spawns at the player's camera-follow x and then follows that transform.
                redRainParticles = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.redExecutionRainObj, new Vector2(GameMaster.playerStaticRef.playerCameraFollowTransform.position.x, 0), Quaternion.Euler(0, 0, 0)).GetComponentsInChildren<ParticleSystem>();
                redRainParticles[0].transform.parent.gameObject.GetComponent<FollowTransformScript>().SetTransformToFollow(GameMaster.playerStaticRef.playerCameraFollowTransform, true);
                redExecutionCounter = 0;
            }
        }
        else if (currentState == TairaHandState.red_projectile)
        {
            // Only the first hand creates the projectile; the hand brought in below to catch
            // reaches Cast with the reference already set and does nothing here.
            if (redProjectileRef == null)
            {
                // Fewer redirects at high health: at or below BossCurrentMaxHealth *
                // redProjectileMinHealthMultiplierToAddReturns the count is redProjectileMaxCount,
                // at full health 0. With max 4, max health 100, multiplier 0.25 and health 62.5, t
                // is 0.5 and the count is 2.
                redProjectileReturnCount = Mathf.RoundToInt(Mathf.Lerp(tairaBoss.tairaData.redProjectileMaxCount, 0, Mathf.InverseLerp(tairaBoss.BossCurrentMaxHealth * tairaBoss.tairaData.redProjectileMinHealthMultiplierToAddReturns, tairaBoss.BossCurrentMaxHealth, tairaBoss.BossCurrentHealth)));


                Vector2 originPosition = new Vector2(transform.position.x + tairaBoss.tairaData.redProjectileSpawnOffsets.x * facingDirection, transform.position.y + tairaBoss.tairaData.redProjectileSpawnOffsets.y);

                // The shared direction starts as this hand's facing, and the catch test in Update
                // reads it.
                TairaRedProjectile.projectileDirection = facingDirection;

                TairaRedProjectile.consecutiveRedirects = 0;

                redProjectileRef = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.redProjectileObj, originPosition, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), transform).GetComponent<TairaRedProjectile>();

                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_scythe_cast, auxPosition.position);


                //HAND RESOLUTION
                KillTweenIfNotNull();

                // Pull back, wait the anticipation (with 0 redirects, only the base value), then
                // push forward; the projectile is released as the push starts.
                currentTween = transform.DOMoveX(transform.position.x - tairaBoss.tairaData.redProjectileHandGoBackDistance * facingDirection, tairaBoss.tairaData.redProjectileHandGoBackDuration).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.redProjectileHandGoForthDistance * facingDirection, tairaBoss.tairaData.redProjectileHandGoForthDuration).SetDelay(tairaBoss.tairaData.redProjectileBaseAntecipation + tairaBoss.tairaData.redProjectileAntecipationStep * TairaRedProjectile.consecutiveRedirects).SetEase(Ease.OutCubic).OnStart(() =>
                    {
                        redProjectileRef.StartSoundLoopMoving();
                        redProjectileRef.transform.parent = null;
                        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.redProjectileShakeIntensityAndDuration.x, tairaBoss.tairaData.redProjectileShakeIntensityAndDuration.y, 1);
                    }
                    ).OnComplete(() =>
                    {
                        //CHECK RETURN NUMBER
                        if (redProjectileReturnCount <= 0)
                        {
                            redProjectileRef = null;
                            tairaBoss.SetRedProjectileCooldown();
                            SetCastTrigger();
                        }
                        else
                        {
                            //HAND RETURN TO REST POSITION
                            targetPos.Set(tairaBoss.tairaData.redProjectileHandPosition.x * facingDirection * -1, tairaBoss.tairaData.redProjectileHandPosition.y, 0);
                            float _tweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier;
                            currentTween = transform.DOMove(targetPos, _tweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
                            {
                                currentTween = null;
                            });
                        }
                    });
                });

                //CHECK IF NEED TO CAST ANOTHER ONE
                if (redProjectileReturnCount > 0)
                {
                    int _index;
                    if (rightHand)
                    {
                        _index = 0;
                    }
                    else
                    {
                        _index = 1;
                    }
                    tairaBoss.handArray[_index].StartRedProjectile();
                }
            }
        }
        else if (currentState == TairaHandState.green_vines)
        {
            // The first vine counts as wave 1 and stamps the start time, so SpawnGreenVines places
            // the next pair one delay later.
            lastGreenVinesSpawnTime = Time.time;
            greenVinesSpawnedCount++;

            // The first vine lands within greenVineMaxRandomDistanceFromTarget of the target, and
            // every later pair spreads out from this x.
            workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + UnityEngine.Random.Range(-tairaBoss.tairaData.greenVineMaxRandomDistanceFromTarget, tairaBoss.tairaData.greenVineMaxRandomDistanceFromTarget), tairaBoss.tairaData.greenVineSpawnHeight);
            greenVineFirstPosX = workVector.x;
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.greenVineObj, workVector, Quaternion.Euler(0, 90 + 90 * (UnityEngine.Random.value < 0.5 ? -1 : 1), 0));
        }
        else if (currentState == TairaHandState.green_warrior)
        {
            workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, tairaBoss.tairaData.greenWarriorSpawnHeight);
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.greenWarriorObj, workVector, Quaternion.Euler(0, 0, 0));
            Invoke("SetCastTrigger", tairaBoss.tairaData.greenWarriorCastDelayToEnd);
        }
        else if (currentState == TairaHandState.pink_bullets)
        {
            int min = (int)(Mathf.RoundToInt(tairaBoss.tairaData.pinkBulletNumberOfWaves.x));
            int max = (int)(Mathf.RoundToInt(tairaBoss.tairaData.pinkBulletNumberOfWaves.y));

            // Upper bound + 1 makes the integer range include max, and the extra +1 covers the
            // final count-down step that ends the attack without a wave.
            pinkWavesToSpawn = UnityEngine.Random.Range(min, max + 1) + 1;
            lastPinkWaveAngle = UnityEngine.Random.Range(0f, 360f);
            lastPinkWaveSpawnTime = Time.time - 999f;
        }
        else if (currentState == TairaHandState.pink_shuriken)
        {
            // Four counts give three shurikens and one reposition step, as traced in
            // SpawnPinkShuriken.
            pinkWavesToSpawn = 4;
            lastPinkWaveSpawnTime = Time.time - 999;
        }
        else if (currentState == TairaHandState.brown_monolith)
        {
            // Random offset from the target, then clamped to brownMonolithLimits so the monolith
            // stays inside them.
            float _xPos = GameMaster.CurrentTargetForEnemiesList[0].position.x + UnityEngine.Random.Range(-tairaBoss.tairaData.brownMonolithMaxRandomDistanceTarget, tairaBoss.tairaData.brownMonolithMaxRandomDistanceTarget);
            _xPos = Mathf.Clamp(_xPos, tairaBoss.tairaData.brownMonolithLimits.x, tairaBoss.tairaData.brownMonolithLimits.y);
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.brownMonolithObj, new Vector2(_xPos, tairaBoss.tairaData.brownMonolithHeight), Quaternion.Euler(0, 0, 0));

            // After brownMonolithDelayToSurge, BrownMonolithHandTween triggers the monolith's
            // animation and flicks the hand.
            Invoke("BrownMonolithHandTween", tairaBoss.tairaData.brownMonolithDelayToSurge);
        }
        else if (currentState == TairaHandState.brown_startDust)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_startDust, Camera.main.transform.position);

            // The sweep particles spawn at a fixed position mirrored by facing; the arena turns
            // brown only when the hand's push ends.
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.brownFirstSweepParticlesObj, new Vector2(-tairaBoss.tairaData.brownFirstSweepPosition.x * facingDirection, tairaBoss.tairaData.brownFirstSweepPosition.y), Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));

            KillTweenIfNotNull();

            currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.brownStartTweenDistanceAndDuration.x * facingDirection, tairaBoss.tairaData.brownStartTweenDistanceAndDuration.y).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                currentTween = null;
                SetCastTrigger();
                tairaBoss.ChangeArenaToBrown();
            });

        }
    }

    /// <summary>
    /// FindObjectOfType takes the first monolith it finds in the scene.
    /// </summary>
    private void BrownMonolithHandTween()
    {
        FindObjectOfType<TairaBrownMonolith>().SetAnimTrigger();

        currentTween = transform.DOMoveY(transform.position.y + tairaBoss.tairaData.brownMonolithHandTweenDistanceAndDuration.x, tairaBoss.tairaData.brownMonolithHandTweenDistanceAndDuration.y).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            currentTween = null;

            SetCastTrigger();
        });
    }

    /// <summary>
    /// Starts tracking the player at ground height for the sweep; dashing stays false until
    /// SweepHorizontalTween begins the dash.
    /// </summary>
    public void StartSweep()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        currentState = TairaHandState.sweep;

        isAttacking = true;
        dashing = false;

        anim.SetTrigger("sweepTrigger");
        StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_sweepStartSound);
        GoToSweepStartPosition();

        if (OrangeBuckler != null)
        {
            OrangeBuckler.HideBuckler();
        }
    }

    
    /// <summary>
    /// Random.Range(0, 10) gives 0 to 9, so values 8 and 9 make a 2-in-10 feint chance, and
    /// reaching redFaintMaxNoFaints forces one. A feint stops the sweep sound, flashes the hand
    /// black with redPhantomBlink (TakeHit ignores hits while it is set) and switches to a smash.
    /// </summary>
    public void SweepHorizontalTween()
    {
        //VALIDATES IF RED CAN USE FAINTS
        if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.RED)
        {
            //TRIES TO RECOVER SMASH
            if (redCurrentNoFaintCount >= tairaBoss.tairaData.redFaintMaxNoFaints || UnityEngine.Random.Range(0, 10) >= 8)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_phantomMove, auxPosition.position);
                currentSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                redCurrentNoFaintCount = 0;
                redPhantomBlink = true;
                curveTime = tairaBoss.tairaData.hurtFlashCurve.keys[tairaBoss.tairaData.hurtFlashCurve.keys.Length - 1].time;
                material.SetColor("_AddedColor", Color.black);
                anim.SetTrigger("exitTrigger");
                StartSmash();
                return;
            }
        }

        if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.BROWN)
        {
            StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_sweep);
        }
        else
        {
            StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_sweepAttackSound);
        }

        // Counts toward the forced red feint, whichever kami is absorbed.
        redCurrentNoFaintCount++;

        dashing = true;
        hitboxIsActive = true;

        damagedReferenceList.Clear();

        //TWEEN
        transform.position = new Vector2(transform.position.x, tairaBoss.tairaData.sweepGroundHeight);

        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.sweepScreenShakeIntensityAndDuration.x, tairaBoss.tairaData.sweepScreenShakeIntensityAndDuration.y, 1);

        if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.BROWN)
        {
            particlesRef = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.brownSweepParticlesObj, transform.position, Quaternion.Euler(0, 90 + -90 * facingDirection, 0), transform).GetComponentsInChildren<ParticleSystem>();
        }
        else
        {
            particlesRef = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.sweepParticlesObj, transform.position, Quaternion.Euler(0, 90 + 90 * facingDirection, 0), transform).GetComponentsInChildren<ParticleSystem>();
        }

        KillTweenIfNotNull();
        // The dash covers sweepTweenLength along the facing axis; the particles fade at the end,
        // and for the cyan kami the wind and push follow on their own delays.
        currentTween = transform.DOMoveX(transform.position.x + tairaBoss.tairaData.sweepTweenLength * facingDirection, tairaBoss.tairaData.sweepTweenDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentTween = null;
            FadeCastLoopParticles();

            if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.CYAN)
            {
                Invoke("CyanWind", tairaBoss.tairaData.cyanWindDelay);
                Invoke("CyanPush", tairaBoss.tairaData.cyanActualPushDelay);
            }
        });
    }

    /// <summary>
    /// Stuns the player for the push duration and knocks them along +x times facing, with a linear
    /// falloff from 1 to 0.
    /// </summary>
    private void CyanPush()
    {
        GameMaster.playerStaticRef.StartPlayerStun(tairaBoss.tairaData.cyanPushVelocityAndDuration.y);
        GameMaster.playerStaticRef.StartVariableKnockback(tairaBoss.tairaData.cyanPushVelocityAndDuration.x, Vector2.right, facingDirection, tairaBoss.tairaData.cyanPushVelocityAndDuration.y, AnimationCurve.Linear(0, 1, 1, 0));
    }

    private void CyanWind()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_cyan_sweepWinds, Camera.main.transform.position);

        tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.cyanSweepWindsObj, Vector2.zero, Quaternion.Euler(0, 90 + -90 * facingDirection, 0));
    }

    /// <summary>
    /// Sets dashing at once, so Update does not restart the approach while the transition animation
    /// plays.
    /// </summary>
    public void TransitionSmash()
    {
        currentState = TairaHandState.smash;
        isAttacking = true;
        dashing = true;
        anim.SetTrigger("transitionTrigger");
    }

    private float animationStartTime;

    /// <summary>
    /// Clearing adjustingForBrown and stamping animationStartTime restart the monolith avoidance in
    /// GoToSmashStartPosition for this smash.
    /// </summary>
    public void StartSmash()
    {
        spriteRenderer.sortingOrder = attackingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;

        isAttacking = true;

        dashing = false;

        adjustingForBrown = false;

        animationStartTime = Time.time;

        if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.BROWN)
        {
            // Off cooldown, Random.Range(0, 3) != 0 gives the super smash 2 times in 3; otherwise
            // this falls through to a normal smash.
            if (Time.time >= tairaBoss.BrownSuperSmashCooldownStartTime + tairaBoss.tairaData.brownSuperSmashCooldown)
            {
                if (UnityEngine.Random.Range(0, 3) != 0)
                {
                    StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_smashStartSound);
                    currentState = TairaHandState.brown_superSmash;

                    anim.SetBool("brownSmash", true);
                    anim.SetTrigger("smashTrigger");

                    GoToSmashStartPosition();

                    if (OrangeBuckler != null)
                    {
                        OrangeBuckler.HideBuckler();
                    }


                    return;
                }
            }
        }

        StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_smashStartSound);
        currentState = TairaHandState.smash;

        anim.SetBool("brownSmash", false);
        anim.SetTrigger("smashTrigger");
        GoToSmashStartPosition();

        if (OrangeBuckler != null)
        {
            OrangeBuckler.HideBuckler();
        }
    }

    /// <summary>
    /// CALLED FROM TIMELINE
    /// </summary>
    public void SmashVerticalTween()
    {
        //VALIDATES IF RED CAN USE FAINTS
        if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.RED)
        {
            //TRIES TO RECOVER SMASH
            if (redCurrentNoFaintCount >= tairaBoss.tairaData.redFaintMaxNoFaints || UnityEngine.Random.Range(0, 10) >= 8)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_phantomMove, auxPosition.position);
                currentSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                redCurrentNoFaintCount = 0;
                redPhantomBlink = true;
                curveTime = tairaBoss.tairaData.hurtFlashCurve.keys[tairaBoss.tairaData.hurtFlashCurve.keys.Length - 1].time;
                material.SetColor("_AddedColor", Color.black);
                anim.SetTrigger("exitTrigger");
                StartSweep();
                return;
            }
        }

        // The attack sound plays only when the boss may attack, but the drop and hitbox below run
        // either way.
        if (tairaBoss.bossCanAttack)
        {
            if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.BROWN)
            {
                StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_brown_smash);
            }
            else
            {
                StartNewSoundInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_smashAttackSound);
            }
        }


        redCurrentNoFaintCount++;
        dashing = true;
        hitboxIsActive = true;

        damagedReferenceList.Clear();

        //TWEEN

        KillTweenIfNotNull();
        // Drops straight to smashGroundHeight at a linear speed; the shake, impact particles and
        // the cyan trap come on landing.
        currentTween = transform.DOMoveY(tairaBoss.tairaData.smashGroundHeight, tairaBoss.tairaData.smashTweenDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentTween = null;

            GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.smashScreenShakeIntensityAndDuration.x, tairaBoss.tairaData.smashScreenShakeIntensityAndDuration.y, 1);

            if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.BROWN)
            {
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.brownSmashParticlesObj, auxPosition.position, Quaternion.Euler(Vector3.zero));
            }
            else
            {
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.smashParticlesObj, auxPosition.position, Quaternion.Euler(Vector3.zero));
            }

            if ((int)tairaBoss.AbsorbedKami == (int)DataSingleton.Kami.CYAN)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_cyan_smashTrap, auxPosition.position);

                tairaBoss.CheckAndPlaceCyanTrap(auxPosition.position.x);
            }
        });
    }

    /// <summary>
    /// Hits are ignored during a red feint blink, when CanTakeHit is false, without an attacker
    /// collider, or from the miniboss layer.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!redPhantomBlink)
        {
            if (CanTakeHit && attackerCollider != null && attackerCollider.gameObject.layer != (int)GameMaster.Layers.MinibossLayer)
            {
                hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

                // During the brown flash the hurt flash is skipped so the wind-up flash keeps
                // playing; otherwise the fade drops to 0 and the hurt curve restarts from its end.
                if (!brownHandFlash)
                {
                    material.SetFloat("_AddedColorFade", 0);
                    curveTime = tairaBoss.tairaData.hurtFlashCurve.keys[tairaBoss.tairaData.hurtFlashCurve.keys.Length - 1].time;
                }



                // Damage goes to the boss's shared health, so both hands feed one health pool.
                tairaBoss.ChangeBossHealth(-amount);

                HasTakenHit = true;
            }
        }
    }

    public void DisableHitbox()
    {
        hitboxIsActive = false;
    }

    /// <summary>
    /// Aims above the target at smashTargetOffsetX on the facing axis and keeps retargeting until
    /// dashing is set.
    /// </summary>
    private void GoToSmashStartPosition()
    {
        targetPos = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x + tairaBoss.tairaData.smashTargetOffsetX * facingDirection, tairaBoss.tairaData.smashAirHeight);

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            if (!dashing)
            {
                if (!adjustingForBrown)
                {
                    potentialPos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + tairaBoss.tairaData.smashTargetOffsetX * facingDirection, tairaBoss.tairaData.smashAirHeight, 0);

                    if (currentState == TairaHandState.smash)
                    {
                        if (tairaBoss.BrownMonolithRef != null)
                        {
                            // In the normal smash, if the point where auxPosition would land comes
                            // within brownMonolithSmashMinDistanceToAdjust of the monolith, the
                            // target moves to brownMonolithSmashOffsetFromRock from the rock on
                            // the side opposite the player: a player at or right of the rock gives
                            // -1, so the target goes left of it.
                            if (Mathf.Abs(potentialPos.x + Mathf.Abs(transform.position.x - auxPosition.position.x) * facingDirection - tairaBoss.BrownMonolithRef.transform.position.x) <= tairaBoss.tairaData.brownMonolithSmashMinDistanceToAdjust)
                            {
                                int _direction;

                                if (GameMaster.CurrentTargetForEnemiesList[0].position.x >= tairaBoss.BrownMonolithRef.transform.position.x)
                                {
                                    _direction = -1;
                                }
                                else
                                {
                                    _direction = 1;
                                }

                                potentialPos.Set(tairaBoss.BrownMonolithRef.transform.position.x + Mathf.Abs(transform.position.x - auxPosition.position.x) * facingDirection + tairaBoss.tairaData.brownMonolithSmashOffsetFromRock * _direction, potentialPos.y, potentialPos.z);

                                // After brownMonolithSmashAdjustMaxTime from StartSmash, if the
                                // hand is no farther from the rock than from the player,
                                // adjustingForBrown freezes the target so no more retargeting
                                // happens in this smash.
                                if (Time.time - animationStartTime > tairaBoss.tairaData.brownMonolithSmashAdjustMaxTime)
                                {
                                    if (Mathf.Abs(transform.position.x - tairaBoss.BrownMonolithRef.transform.position.x) <= Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x))
                                    {
                                        adjustingForBrown = true;
                                    }
                                }
                            }
                        }
                    }

                    if (currentTween != null && Vector2.Distance(potentialPos, targetPos) >= tairaBoss.tairaData.handTargetMinTargetDistanceToAdjust)
                    {
                        targetPos = potentialPos;

                        currentTween.ChangeEndValue(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier, true).SetEase(Ease.OutSine);
                    }
                }
            }
        }).OnComplete(() =>
        {
            currentTween = null;
        });
    }
    private bool adjustingForBrown = false;

    /// <summary>
    /// Clamps the start so the whole sweep stays within ±sweepLimitX. The right hand sweeps toward
    /// -x, so its start is kept in [-limit + length, limit]; with limit 10 and length 6 that is
    /// [-4, 10], ending no lower than -10.
    /// </summary>
    private void GoToSweepStartPosition()
    {
        if (rightHand)
        {
            targetPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX + tairaBoss.tairaData.sweepTweenLength, tairaBoss.tairaData.sweepLimitX), tairaBoss.tairaData.sweepGroundHeight, 0);
        }
        else
        {
            targetPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x - tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX, tairaBoss.tairaData.sweepLimitX - tairaBoss.tairaData.sweepTweenLength), tairaBoss.tairaData.sweepGroundHeight, 0);
        }

        KillTweenIfNotNull();
        currentTween = transform.DOMove(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            if (!dashing)
            {
                if (rightHand)
                {
                    potentialPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX + tairaBoss.tairaData.sweepTweenLength, tairaBoss.tairaData.sweepLimitX), tairaBoss.tairaData.sweepGroundHeight, 0);
                }
                else
                {
                    potentialPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x - tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX, tairaBoss.tairaData.sweepLimitX - tairaBoss.tairaData.sweepTweenLength), tairaBoss.tairaData.sweepGroundHeight, 0);
                }


                if (currentTween != null && Vector2.Distance(potentialPos, targetPos) >= tairaBoss.tairaData.handTargetMinTargetDistanceToAdjust)
                {
                    if (rightHand)
                    {
                        targetPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX + tairaBoss.tairaData.sweepTweenLength, tairaBoss.tairaData.sweepLimitX), tairaBoss.tairaData.sweepGroundHeight, 0);
                    }
                    else
                    {
                        targetPos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x - tairaBoss.tairaData.sweepOffsetFromTargetX, -tairaBoss.tairaData.sweepLimitX, tairaBoss.tairaData.sweepLimitX - tairaBoss.tairaData.sweepTweenLength), tairaBoss.tairaData.sweepGroundHeight, 0);
                    }
                    currentTween.ChangeEndValue(targetPos, tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, targetPos) * tairaBoss.tairaData.handMoveDurationMultiplier, true).SetEase(Ease.OutSine);
                }
            }
        }).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    /// <summary>
    /// Ends an attack: the cooldown fields of the current state are stamped, the state goes back to
    /// idle and the hand tweens and turns back to its rest pose.
    /// </summary>
    public void ReturnToRestPosition()
    {
        spriteRenderer.sortingOrder = restingLayerOrder;
        markSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
        lastAttackTime = Time.time;

        //RESETS ATTACK COOLDOWN
        if (currentState == TairaHandState.knives)
        {
            tairaBoss.knivesParent.EndKnives();
        }
        else if (currentState == TairaHandState.red_projectile)
        {
            // Releases a projectile still held by this hand and drops the shared reference, so no
            // hand tries to catch it afterwards.
            if (redProjectileRef != null)
            {
                redProjectileRef.transform.parent = null;
                redProjectileRef = null;
            }
        }
        else if (currentState == TairaHandState.orange_meteors)
        {
            tairaBoss.OrangeRocksFalling = true;
        }
        else if (currentState == TairaHandState.purple_bombs)
        {
            // Only the right hand starts the bomb count, so only it stamps the purple cooldown and
            // barrel flag.
            if (rightHand)
            {
                tairaBoss.PurpleBarrelsSpawning = true;
                tairaBoss.PurpleBombsCooldownStartTime = Time.time;
            }
        }
        else if (currentState == TairaHandState.jade_comets)
        {
            tairaBoss.JadeProjectilesCooldownStartTime = Time.time;
            tairaBoss.CanUseJadeProjectiles = true;
        }
        else if (currentState == TairaHandState.pink_bullets)
        {
            tairaBoss.PinkBulletsCooldownStartTime = Time.time;
        }
        else if (currentState == TairaHandState.brown_superSmash)
        {
            tairaBoss.BrownSuperSmashCooldownStartTime = Time.time;
            // The super smash sound is detached from the hand so it can go on at its last position
            // instead of following the hand back.
            FMODUnity.RuntimeManager.DetachInstanceFromGameObject(currentSoundInstance);
        }
        else if(currentState == TairaHandState.brown_startDust)
        {
            // Backdates lastAttackTime: with now 10, currentAtkCooldown 3 and
            // brownFirstSweepAfterDelayToAttacks 1, it becomes 8 instead of 10.
            lastAttackTime = Time.time - tairaBoss.currentAtkCooldown + tairaBoss.tairaData.brownFirstSweepAfterDelayToAttacks;
        }




        currentState = TairaHandState.idle;
        isAttacking = false;

        KillTweenIfNotNull();
        // The move and the rotation share one duration so they end together.
        float _tweenDuration = tairaBoss.tairaData.handMoveBaseDuration + Vector2.Distance(transform.position, defaultPos) * tairaBoss.tairaData.handMoveDurationMultiplier;
        currentTween = transform.DOMove(defaultPos, _tweenDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentTween = null;

            if (OrangeBuckler != null)
            {
                OrangeBuckler.ShowBuckler();
            }

            // The rain object goes back to the pool only when the hand reaches rest, after the
            // rain was stopped in Update.
            if (redRainParticles != null)
            {
                tairaBoss.ReturnToPool(redRainParticles[0].transform.parent.gameObject);
                redRainParticles = null;
            }
        });

        KillRotationTweenIfNotNull();

        //ROTATION
        currentRotationTween = transform.DORotate(new Vector3(0, transform.rotation.eulerAngles.y, 0), _tweenDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentRotationTween = null;
        });
    }

    /// <summary>
    /// Does nothing at idle; otherwise the hitbox goes off, every pending Invoke on this hand
    /// (delayed casts, cuts, arrows) is cancelled and the hand goes home.
    /// </summary>
    public void InterruptHandAction()
    {
        if (currentState != TairaHandState.idle)
        {
            DisableHitbox();
            CancelInvoke();
            anim.SetTrigger("exitTrigger");
            ReturnToRestPosition();
        }
    }

    public void SetShouldSurgeToFalse()
    {
        anim.SetBool("shouldSurge", false);
    }

    /// <summary>
    /// Kill does not set the field to null; callers assign a new tween right after.
    /// </summary>
    public void KillTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
        }
    }

    public void KillRotationTweenIfNotNull()
    {
        if (currentRotationTween != null)
        {
            currentRotationTween.Kill();
        }
    }

    public void PlayCastOpenHandSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_castSound, auxPosition.position);
    }

    /// <summary>
    /// Runs every physics step while a collider overlaps, so the list is what limits each
    /// damageable to one hit per dash; the ground layer is included as well as characters and
    /// minibosses.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (hitboxIsActive)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer || collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer || collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
            {
                IDamageable _damageable = collision.GetComponent<IDamageable>();

                if (_damageable != null)
                {
                    if (!damagedReferenceList.Contains(_damageable))
                    {
                        if (currentState == TairaHandState.smash || currentState == TairaHandState.brown_superSmash)
                        {
                            if (collision.gameObject.CompareTag("PlayerTag"))
                            {
                                GameMaster.EnemyDownwardsHitOnPlayer = true;
                            }
                        }

                        int _direction;
                        // The knockback side comes from where auxPosition lies against the closest
                        // point of this hand's collider to the target's centre: -1 when
                        // auxPosition is at or right of it.
                        if (auxPosition.position.x >= thisCollider.ClosestPoint(collision.bounds.center).x)
                        {
                            _direction = -1;
                        }
                        else
                        {
                            _direction = 1;
                        }

                        int _damage;
                        if (currentState == TairaHandState.brown_superSmash)
                        {
                            _damage = 2;
                        }
                        else
                        {
                            _damage = 1;
                        }


                        _damageable.TakeHit(_damage, _direction, HitEffectsScript.HitEffect.None, thisCollider);

                        // A target is recorded only if it reports HasTakenHit, so a target that
                        // did not accept the hit can still be struck on a later step of the same
                        // dash.
                        if (_damageable.HasTakenHit)
                        {
                            damagedReferenceList.Add(_damageable);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cleared at the start of every sweep, smash and super smash dash.
    /// </summary>
    private List<IDamageable> damagedReferenceList = new List<IDamageable>();
}
