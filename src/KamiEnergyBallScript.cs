/*
 * Drives a hittable energy ball. In normal fights it grows in, floats to a set height above the
 * ground, and opens a short hit window. Once it is hit, the screen goes black and, half a second
 * later, either the final victory or the hub scene is triggered. The level 10 variant instead
 * drifts to a point defined by the boss, grows again through GrowLevel10Ball, and applies a
 * distance-based push to the player while the level 10 effects are active. After a delay it lowers
 * and spawns the floating head, and FloatingHeadAbsorb later shrinks and disables it. Awake picks
 * the mode and the audio loop, Start launches the first tween, and Update handles the BLUE camera
 * wrap, the hit window, the push and the lowering.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering.Universal;

public class KamiEnergyBallScript : MonoBehaviour, IDamageable
{
    [SerializeField]
    private ParticleSystem flames;

    [SerializeField]
    private ParticleSystem level10Flames;

    [SerializeField]
    private ParticleSystem outGlare;

    [SerializeField]
    private ParticleSystem pulse;

    [SerializeField]
    private GameObject level10EnabledEffects;

    [SerializeField]
    private GameObject level10DisabledEffects;

    [SerializeField]
    private GameObject hitTutorialObj;

    [SerializeField]
    private GameObject pulseObj;

    [SerializeField]
    private GameObject blackTransitionObj;

    [SerializeField]
    private float timeForSurge = 1.0f;

    /// <summary>
    /// With the defaults the ball becomes hittable 1.0 * 0.2 = 0.2 s after Start, well before the 1
    /// s grow-in tween ends.
    /// </summary>
    [SerializeField]
    private float timeForSurgeMultiplierToAllowBallHit = 0.2f;

    [SerializeField]
    private float ballFloatingMovementSpeed = 1;

    /// <summary>
    /// Height above the raycast ground that the ball settles at; Update starts a move whenever the
    /// ball is more than 0.1 units off this height.
    /// </summary>
    [SerializeField]
    private float targetDistanceFromGround = 1.5f;

    [SerializeField]
    private LayerMask whatIsGround;

    /// <summary>
    /// Seconds of level 10 drift per unit of distance to the target point, so a 5 unit drift takes
    /// 5 * 1.2 = 6 s after the delay.
    /// </summary>
    [SerializeField]
    private float level10FloatToPositionMultiplier = 1.2f;

    [SerializeField]
    private float level10FloatToPositionDelay = 1.0f;

    [SerializeField]
    private GameObject floatingHeadObj;

    [SerializeField]
    private float level10LowerDelay = 3.0f;

    [SerializeField]
    private float level10LowerSpeedMultiplier = 0.5f;

    /// <summary>
    /// Push speed goes from level10PushMinSpeed at level10PushMaxDistance up to level10PushMaxSpeed
    /// at zero horizontal distance; beyond the maximum distance Update applies no push.
    /// </summary>
    [SerializeField]
    private float level10PushMaxSpeed = 10.0f;

    [SerializeField]
    private float level10PushMinSpeed = 1.0f;

    [SerializeField]
    private float level10PushMaxDistance = 5f;

    [SerializeField]
    private float floatingHeadAbsorbDelayToStopFlames = 1f;

    /// <summary>
    /// BLUE wrap thresholds: when the ball's horizontal distance from the camera reaches 10 (or 20
    /// for a level 10 ball), it is placed on the opposite side of the camera at 9 units (or 20 -
    /// (10 - 9) = 19).
    /// </summary>
    private float blueMinDistanceToTeleport = 10;

    private float level10BlueMinDistanceToTeleport = 20;

    private float blueTeleportDistance = 9;

    [SerializeField]
    private float floatingHeadBallAbsorbDuration = 2.5f;

    /// <summary>
    /// Hit gate opened by Update once the surge window passes and closed again by the first
    /// accepted hit.
    /// </summary>
    private bool ballCanTakeHit;

    private bool level10Ball;

    private Tween currentTween;

    private Tween movementTween;

    private HitEffectsScript hitEffectsScript;

    private Collider2D ballHurtbox;

    private float startTime;

    private FMOD.Studio.EventInstance ballLoop;

    /// <summary>
    /// Set by the accepted hit so Update never reopens the hit window.
    /// </summary>
    private bool alreadyHitBall;

    /// <summary>
    /// Gates the lowering in Update; it is cleared when a lowering tween completes, and for level
    /// 10 balls it is set only by SetCanLowerTrue after the grow.
    /// </summary>
    private bool canLower;

    /// <summary>
    /// Shared by every ball; default values count as unset and are replaced with white by
    /// SetEnergyBallColors.
    /// </summary>
    public static Gradient energyBallFlamesGradient;
    public static Color energyBallOutGlareColor;
    public static Color energyBallPulseColor;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private float lastGiantPulseTime;

    /// <summary>
    /// Latched by StopKamiBallGlobalPush so Update stops writing the push speed.
    /// </summary>
    private bool pushHasEnded;

    /// <summary>
    /// Public scale applied to the level 10 push; Awake resets it to 1.
    /// </summary>
    public float PushSpeedMultiplier;

    private void Awake()
    {
        // Change to level 10 behaviour if the fight has been won and not lost
        level10Ball = ((DataSingleton.CurrentGameMode == DataSingleton.GameMode.BossRush && DataSingleton.BossFightLevel == 10
            || DataSingleton.defeatedKamiList.Count == 10) && DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss);

        // Level 10 balls must not lower until GrowLevel10Ball schedules SetCanLowerTrue.
        canLower = !level10Ball;

        HasTakenHit = false;
        alreadyHitBall = false;
        ballCanTakeHit = false;
        ballHurtbox = GetComponent<Collider2D>();
        hitEffectsScript = GetComponent<HitEffectsScript>();

        // Starts at zero scale; Start scales it up with a tween, or sets it to one for level 10.
        transform.localScale = Vector3.zero;
        pulseObj.SetActive(false);
        blackTransitionObj.SetActive(false);

        PushSpeedMultiplier = 1;

        // Set a time in the future where the anticipation effect is true until the ball has spawned true and set startTime
        startTime = Time.time + 999.0f;

        pushHasEnded = false;

        // Only the final Taira fight starts with level 10 effects on. Other level 10 balls turn
        // them on later in GrowLevel10Ball, and the push in Update runs only while they are
        // active.
        level10EnabledEffects.SetActive(DataSingleton.Instance.CurrentKami == DataSingleton.Kami.TairaFinalBoss);

        // If Taira has not been defeated a 10th time and the current kami is not final taira
        level10DisabledEffects.SetActive(DataSingleton.defeatedKamiList.Count < 10 &&
                                         DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss);

        hitTutorialObj.SetActive(false);

        SetEnergyBallColors();

        // Whenever the level 10 effects start active, the decoy is removed and the level 10 loop
        // is chosen.
        if (level10EnabledEffects.activeSelf)
        {
            GameMaster.playerStaticRef.KillPlayerDecoyIfPossible();
            ballLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.kamiBallLoopLv10);
        }
        else
        {
            ballLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.kamiBallLoop);
        }

        // Attaching makes the FMOD event follow the ball's position; the instance is stopped on
        // hit or in OnDisable.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(ballLoop, gameObject);

        ballLoop.start();
    }

    /// <summary>
    /// Copies the shared static colors into all four particle systems. Any unset static is first
    /// replaced with white, and because the default is written back to the static, later balls
    /// reuse it.
    /// </summary>
    public void SetEnergyBallColors()
    {
        // If white and colors are null, set white, else, cancel
        if (energyBallPulseColor == default(Color))
        {
            energyBallPulseColor = Color.white;
        }
        if (energyBallOutGlareColor == default(Color))
        {
            energyBallOutGlareColor = Color.white;
        }

        // If the gradient is null, set it to a white gradient
        if (energyBallFlamesGradient == null)
        {
            // Two white keys at times 0 and 1 give a flat, opaque white gradient.
            Gradient defaultGradient = new Gradient();
            GradientColorKey[] colorKeys = new GradientColorKey[2];
            colorKeys[0] = new GradientColorKey(Color.white, 0.0f);
            colorKeys[1] = new GradientColorKey(Color.white, 1.0f);
            GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];
            alphaKeys[0] = new GradientAlphaKey(Color.white.a, 0.0f);
            alphaKeys[1] = new GradientAlphaKey(Color.white.a, 1.0f);
            defaultGradient.SetKeys(colorKeys, alphaKeys);
            energyBallFlamesGradient = defaultGradient;
        }

        var pulseMainModule = pulse.main;
        pulseMainModule.startColor = energyBallPulseColor;
        
        var glareMainModule = outGlare.main;
        glareMainModule.startColor = energyBallOutGlareColor;

        var flamesMainModule = flames.main;
        flamesMainModule.startColor = energyBallFlamesGradient;

        var level10FlamesMainModule = level10Flames.main;
        level10FlamesMainModule.startColor = energyBallFlamesGradient;
    }

    private void Start()
    {
        // Replaces the far-future time set in Awake, which starts the hit-window countdown that
        // Update checks.
        startTime = Time.time;

        if (level10Ball)
        {
            transform.localScale = Vector3.one;

            Vector2 level10FloatPosition = GameMaster.gameMasterStaticRef.bossDeathLv10BallPosition;

            // For the BLUE kami the target x is the midpoint of ball and player, so a ball at 4
            // and a player at 10 give 7; the y set by the boss is kept.
            if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.BLUE)
            {
                level10FloatPosition.Set((transform.position.x + GameMaster.playerStaticRef.transform.position.x) * 0.5f,
                    level10FloatPosition.y);
            }

            // The drift duration scales with distance, and GrowLevel10Ball runs only after the
            // move finishes.
            transform.DOMove(level10FloatPosition, Vector2.Distance(transform.position, level10FloatPosition)
                * level10FloatToPositionMultiplier).SetDelay(level10FloatToPositionDelay).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    GrowLevel10Ball();
                }
            );
        }
        else
        {
            // Scale grows with the fight level, so level 5 gives 1 + 0.22 * 5 = 2.1.
            float targetScale = 1.0f + (0.22f * DataSingleton.BossFightLevel);

            currentTween = transform.DOScale(targetScale, timeForSurge).OnComplete(() =>
            {
                // Only show tutorial in the first level, as difficulty ramps up otherwise
                if (DataSingleton.BossFightLevel == 1)
                {
                    hitTutorialObj.SetActive(true);
                }
            });
        }
    }

    private void Update()
    {
        // Requiring movementTween to be null keeps the wrap from clashing with a running lowering
        // tween.
        if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.BLUE && movementTween == null)
        {
            if ((!level10Ball && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= blueMinDistanceToTeleport) ||
                (level10Ball && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= level10BlueMinDistanceToTeleport))
            {
                // Find if camera is to the left or right
                int direction = 1;

                // A ball to the right of the camera is placed to its left and the other way round,
                // so with the camera at 0 a normal ball at 12 moves to -9.
                if (transform.position.x > Camera.main.transform.position.x)
                {
                    direction = -1;
                }

                Vector3 targetPos;

                if (level10Ball)
                {
                    // Level 10 balls reappear as far inside their 20 unit threshold as normal
                    // balls do; normal balls reappear 9 units away, inside their 10 unit threshold.
                    targetPos = new Vector3(Camera.main.transform.position.x +
                        ((level10BlueMinDistanceToTeleport - (blueMinDistanceToTeleport - blueTeleportDistance)) * direction),
                        transform.position.y, transform.position.z);
                }
                else
                {
                    targetPos = new Vector3(Camera.main.transform.position.x +
                        (blueTeleportDistance * direction), transform.position.y, transform.position.z);
                }

                transform.position = targetPos;

                // Any floating head is moved to the same x so that it stays above the ball.
                FloatingHeadScript floatingHeadScript = FindObjectOfType<FloatingHeadScript>();

                if (floatingHeadScript != null)
                {
                    floatingHeadScript.transform.position = new Vector3(targetPos.x,
                        floatingHeadScript.transform.position.y, floatingHeadScript.transform.position.z);
                }
            }
        }

        // Opens the hit window once timeForSurge * timeForSurgeMultiplierToAllowBallHit seconds
        // have passed since Start. Activating pulseObj also keeps this block from running again.
        if (!level10Ball && !pulseObj.activeSelf && !alreadyHitBall
            && (Time.time >= (startTime + timeForSurge * timeForSurgeMultiplierToAllowBallHit)))
        {
            pulseObj.SetActive(true);

            // In the final Taira fight the pulse still appears, but this block does not make the
            // ball hittable.
            if (DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
            {
                // Change can hit here, after surge, against normal balls
                ballCanTakeHit = true;
            }
        }

        // Runs only while the level 10 effects are active, the push has not been stopped and the
        // player is within level10PushMaxDistance horizontally.
        if (level10EnabledEffects.activeSelf && !pushHasEnded && Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - transform.position.x) <= level10PushMaxDistance)
        {
            int direction = 1;

            // If the player is to the right of the ball
            if (GameMaster.playerStaticRef.transform.position.x > transform.position.x)
            {
                direction = 1;
            }
            // If the player is to the left of the ball
            else
            {
                direction = -1;
            }

            // InverseLerp maps a distance of 5 to 0 and a distance of 0 to 1. With the defaults, a
            // player 2.5 units away gets 1 + 0.5 * 9 = 5.5, signed by the player's side and scaled
            // by PushSpeedMultiplier.
            GameMaster.playerStaticRef.CurrentGlobalPushSpeed = direction * PushSpeedMultiplier *
                Mathf.Lerp(level10PushMinSpeed, level10PushMaxSpeed,
                    Mathf.InverseLerp(level10PushMaxDistance, 0,
                        Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - transform.position.x)));

        } else if (GameMaster.playerStaticRef.CurrentGlobalPushSpeed != 0) {

            // Out of range, or after the push has ended, any leftover push is reset to zero.
            GameMaster.playerStaticRef.CurrentGlobalPushSpeed = 0;
        }

        // If the ray hits nothing within 20 units, its distance is 0, so the ground height equals
        // the ball's own y.
        float levelGroundHeight = transform.position.y - Physics2D.Raycast(transform.position, Vector2.down, 20, whatIsGround).distance;

        // Lowers only when the ball is off target by more than 0.1 and less than 30 units and no
        // move tween is running.
        if (canLower && movementTween == null
            && Mathf.Abs(transform.position.y - levelGroundHeight - targetDistanceFromGround) > 0.1f
            && Mathf.Abs(transform.position.y - levelGroundHeight - targetDistanceFromGround) < 30)
        {
            float movementMultiplier;

            // Reduce the ball's speed before the floating head appears
            if (DataSingleton.defeatedKamiList.Count == 10)
            {
                movementMultiplier = level10LowerSpeedMultiplier;
            }
            else
            {
                movementMultiplier = 1.0f;
            }

            // The duration is the height above ground divided by ballFloatingMovementSpeed and
            // multiplied by movementMultiplier, so 4 units at speed 1 with multiplier 1 take 4 s.
            movementTween = transform.DOMoveY(levelGroundHeight + targetDistanceFromGround,
                Mathf.Abs(transform.position.y - levelGroundHeight) / ballFloatingMovementSpeed * movementMultiplier).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                // Clearing the tween and canLower ends lowering, so the ball settles only once.
                // For level 10 the floating head is then spawned above the ball's x, at the height
                // defined by the boss.
                movementTween = null;

                canLower = false;

                if (level10Ball)
                {
                    GameObject floatingHead = Instantiate(floatingHeadObj, new Vector2(transform.position.x,
                        GameMaster.gameMasterStaticRef.bossDeathLv10FloatingHeadSpawnHeight), Quaternion.Euler(Vector3.zero));

                    floatingHead.SetActive(true);
                }
            });
        }
    }

    /// <summary>
    /// Stops the loop and kills both tweens, so that none of their callbacks run once the ball is
    /// disabled, for example after FloatingHeadAbsorb deactivates it.
    /// </summary>
    private void OnDisable()
    {
        StopKamiBallLoopSound();

        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }

        if (movementTween != null)
        {
            movementTween.Kill();
            movementTween = null;
        }
    }

    /// <summary>
    /// Called from the drift callback in Start. It swaps in a new level 10 loop, removes the decoy
    /// and turns on the level 10 effects, which also starts the push in Update. It then disables
    /// drop-down platform colliders, schedules lowering after level10LowerDelay, and scales up over
    /// 1 s before queueing a further shake.
    /// </summary>
    public void GrowLevel10Ball()
    {
        // The previous loop instance is stopped and released before the handle is replaced with a
        // new one.
        AudioSingletonScript.Instance.StopAndReleaseEventInstance(ballLoop);

        ballLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.kamiBallLoopLv10);

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(ballLoop, gameObject);

        ballLoop.start();

        GameMaster.playerStaticRef.KillPlayerDecoyIfPossible();

        level10EnabledEffects.SetActive(true);

        GameMaster.gameMasterStaticRef.QueueShakeCamera(0.35f, 1, 999);

        DropDownPlatformScript[] dropDownPlatforms = FindObjectsOfType<DropDownPlatformScript>();

        foreach (DropDownPlatformScript platform in dropDownPlatforms)
        {
            platform.DisablePlatformCollider();
        }

        lastGiantPulseTime = Time.time;

        float targetScale = 1.0f + (0.22f * DataSingleton.BossFightLevel);

        Invoke("SetCanLowerTrue", level10LowerDelay);

        // Kills any running scale tween so that two tweens never drive localScale at once.
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }

        currentTween = transform.DOScale(targetScale, 1f).OnComplete(() =>
        {
            currentTween = null;
            GameMaster.gameMasterStaticRef.QueueShakeCamera(0.03f, 999, 999);
        });
    }

    /// <summary>
    /// Shrinks the ball and its level 10 flames to zero over floatingHeadBallAbsorbDuration.
    /// StopGiantFlames runs after floatingHeadAbsorbDelayToStopFlames. When the shrink ends, the
    /// push is stopped and the object is deactivated, which runs OnDisable.
    /// </summary>
    public void FloatingHeadAbsorb()
    {
        ballLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        VirtualCameraScript.StopShake();

        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }

        Invoke("StopGiantFlames", floatingHeadAbsorbDelayToStopFlames);

        level10Flames.transform.DOScale(0.0f, floatingHeadBallAbsorbDuration).SetEase(Ease.Linear).OnComplete(() =>
        {

        });

        currentTween = transform.DOScale(0.0f, floatingHeadBallAbsorbDuration).SetEase(Ease.InSine).OnComplete(() =>
        {
            StopKamiBallGlobalPush();
            currentTween = null;
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Latching pushHasEnded keeps Update from starting the push again on the next frame.
    /// </summary>
    public void StopKamiBallGlobalPush() {

        pushHasEnded = true;
        GameMaster.playerStaticRef.CurrentGlobalPushSpeed = 0f;
    }

    private void StopGiantFlames()
    {
        level10Flames.Stop();

        // A KamiDialogueManagerScript must exist in the scene for this call.
        FindObjectOfType<KamiDialogueManagerScript>().GenericKamiDialogueLogic("BOSS_TAIRA", true);
    }

    /// <summary>
    /// Invoked by name from GrowLevel10Ball, so renaming this method breaks that Invoke call.
    /// </summary>
    private void SetCanLowerTrue() {

        canLower = true;
    }

    /// <summary>
    /// Checking isValid avoids calling stop on a handle that is unset or already released.
    /// </summary>
    public void StopKamiBallLoopSound()
    {
        if (ballLoop.isValid())
        {
            ballLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    /// <summary>
    /// Accepts only the first hit after the window opens; the amount, direction, effect and
    /// attacker are not used.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (ballCanTakeHit)
        {
            alreadyHitBall = true;
            ballCanTakeHit = false;

            StopKamiBallLoopSound();

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiBallHit, transform.position);

            GameMaster.gameMasterStaticRef.playerDeathBlackPanel.SetActive(true);

            // Goes to the final victory when enough kami are defeated or in boss rush, and back to
            // the hub otherwise. Each runs after 0.5 s through Invoke by method name, while the
            // black panel and transition show.
            if ((DataSingleton.defeatedKamiList.Count >= DataSingleton.TotalNumberOfBossesForVictory) || DataSingleton.CurrentGameMode == DataSingleton.GameMode.BossRush)
            {
                Invoke("CallTriggerPlayerFinalVictory", 0.5f);
            }
            else
            {
                Invoke("CallReturnToHubScene", 0.5f);
            }

            ActivateBlackTransitionObj();

            GameMaster.gameMasterStaticRef.inGameHUDcg.alpha = 0;

            // HasTakenHit lets an attacker tell that its hit landed.
            HasTakenHit = true;
        }
    }

    public void ActivateBlackTransitionObj()
    {
        blackTransitionObj.SetActive(true);
    }

    public void CallReturnToHubScene()
    {
        GameMaster.gameMasterStaticRef.LoadSceneByIndex(DataSingleton.CurrentHubSceneIndex);
    }

    public void CallTriggerPlayerFinalVictory()
    {
        GameMaster.gameMasterStaticRef.InvokePlayerFinalVictoryEvent();
    }
}
