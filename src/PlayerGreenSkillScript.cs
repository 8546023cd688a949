/*
 * Runs the green regeneration companion, which follows the player with spring-like motion. When
 * GREEN is unlocked, no companion is spawned and the regeneration cooldown has passed, Update
 * places it beside the player and sets player.PlayerFrogSpawned. From then on each frame adds to
 * player.RegenerationPrepareProgress, steers toward the target from UpdateTargetPosition and maps
 * progress to the animator's stage. While player.RegenerationHealProgress is positive the target
 * becomes the player or DrunkardScript.frogHealPosition, and the heal channeling sound, animation
 * and particles run. Public methods such as SetHealReady, HealComplete and SetCanTurnTrue change
 * the ready, turning and particle state that Update reads.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class PlayerGreenSkillScript : MonoBehaviour
{
    [SerializeField] private float frogPulsesProgressMultiplier = 3f;
    [SerializeField] private float stiffness = 1f;
    [SerializeField] private float minDampingValue = 0.1f;
    [SerializeField] private float maxDampingDistance = 5f;
    [SerializeField] private float minSpeedToTurn = 0.2f;
    [SerializeField] private float targetPositionRotateTimeMultiplier = 0.5f;
    [SerializeField] private float targetPositionRotateLengthMultiplierX = 0.5f;
    [SerializeField] private float targetPositionRotateLengthMultiplierY = 0.5f;
    /// <summary>
    /// 1 means the default rotation and -1 means turned 180 degrees about Y; only Flip changes it
    /// after a reset.
    /// </summary>
    private int facingDirection = 1;

    private Player player;
    [SerializeField] private AnimationCurve overlayCurve;
    [SerializeField] private Collider2D thisCollider;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private SpriteRenderer overlaySpriteRenderer;
    [SerializeField] private GameObject healReadyParticles;

    [SerializeField] private GameObject frogChannelingParentObj;
    [SerializeField] private ParticleSystem[] frogChannelingParticles;
    [SerializeField] private GameObject healChannelingParentObj;
    [SerializeField] private ParticleSystem[] healChannelingParticles;
    [SerializeField] private GameObject healCompleteParticles;

    private Vector3 speed;
    private Vector3 targetPosition;

    [SerializeField] private Animator animator;

    /// <summary>
    /// True from the frame channeling starts until heal progress drops back to zero, so the
    /// channeling start and stop blocks in Update each run once per charge.
    /// </summary>
    private bool isChargingHeal;

    public bool HealIsReady { get; private set; }

    private float overlayCurveValue;
    /// <summary>
    /// Set while the player is in FoxState, so the first frame after leaving it snaps the object to
    /// its target instead of springing there.
    /// </summary>
    private bool inInbetween;

    private float angle;

    private EventInstance healChargeSoundInstance;
    private bool healChargeSoundInstanceIsActive;

    private bool canTurn;

    private void Awake()
    {
        player = FindObjectOfType<Player>();

        HealIsReady = true;

        canTurn = true;

        DrunkardScript.frogShouldHealDrunkard = false;
    }

    private void OnEnable()
    {
        healReadyParticles.SetActive(false);

        frogChannelingParentObj.SetActive(false);

        healChannelingParentObj.SetActive(false);

        healCompleteParticles.SetActive(false);

        overlayCurveValue = 0;

        ResetTurnTrigger();

        facingDirection = 1;
        transform.localRotation = Quaternion.Euler(0, 0, 0);

        // The coroutine waits one frame before snapping to the target.
        StartCoroutine("Coroutine");
    }

    private void OnDisable()
    {
        CancelInvoke();

        if (gameObject != null)
        {
            healReadyParticles.SetActive(false);

            frogChannelingParentObj.SetActive(false);

            healChannelingParentObj.SetActive(false);

            healCompleteParticles.SetActive(false);
        }
    }

    private System.Collections.IEnumerator Coroutine()
    {
        yield return null;

        GoToTargetPosInstantly();
    }

    public void GoToTargetPosInstantly()
    {
        UpdateTargetPosition();

        transform.position = targetPosition;
    }

    private void UpdateTargetPosition()
    {
        // While healing is in progress the target is the heal point: the drunkard's
        // frogHealPosition when DrunkardScript.frogShouldHealDrunkard is set, otherwise the
        // player's virtual position.
        if (player.RegenerationHealProgress > 0)
        {
            if (DrunkardScript.frogShouldHealDrunkard)
            {
                targetPosition = DrunkardScript.frogHealPosition.position;
            }
            else
            {
                targetPosition = player.playerPositionVirtual.position;
            }
        }
        else
        {
            // When not healing, the target circles an offset point. The angle grows by deltaTime
            // times targetPositionRotateTimeMultiplier, and cosine and sine scaled by the X and Y
            // multipliers, 0.5 each by default, trace a circle of radius 0.5 around it.
            angle += Time.deltaTime * targetPositionRotateTimeMultiplier;

            float x = Mathf.Cos(angle) * targetPositionRotateLengthMultiplierX;
            float y = Mathf.Sin(angle) * targetPositionRotateLengthMultiplierY;

            // The X offset is multiplied by player.FacingDirection, so the orbit centre is
            // mirrored to the side the player faces.
            targetPosition.Set(player.playerPositionVirtual.position.x + player.playerData.playerRegenerationData.regenerationObjOffsets.x * player.FacingDirection + x, player.playerPositionVirtual.position.y + player.playerData.playerRegenerationData.regenerationObjOffsets.y + y, player.playerPositionVirtual.position.z);
        }
    }

    private void Update()
    {
        //Deixando o objeto invisível quando ele não deve estar aparecendo.
        if (player.StateMachine.CurrentState == player.FoxState)
        {
            // Hidden by a clear color instead of being deactivated, so the spring and heal logic
            // below keeps running during FoxState.
            inInbetween = true;
            spriteRenderer.color = Color.clear;
        }
        else
        {
            if (inInbetween)
            {
                inInbetween = false;
                spriteRenderer.color = Color.white;
                UpdateTargetPosition();
                transform.position = targetPosition;
            }

            //Fazendo o objeto ficar com uma colorida maior quando em contato com o chão.
            if (thisCollider.IsTouchingLayers((int)player.playerData.whatIsGround))
            {
                // Overlay progress moves toward 1 while touching ground and toward 0 otherwise, at
                // one unit per second, so it takes a full second of contact to reach full
                // strength.
                overlayCurveValue = Mathf.Clamp(overlayCurveValue + Time.deltaTime, 0, 1);
            }
            else
            {
                overlayCurveValue = Mathf.Clamp(overlayCurveValue - Time.deltaTime, 0, 1);
            }
        }

        // The overlay's opacity comes from overlayCurve at the current progress; its sprite and
        // flip are copied from the main renderer only while progress is above zero.
        overlaySpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(overlaySpriteRenderer.color, overlayCurve.Evaluate(overlayCurveValue));

        if (overlayCurveValue > 0)
        {
            overlaySpriteRenderer.sprite = spriteRenderer.sprite;
            overlaySpriteRenderer.flipX = spriteRenderer.flipX;
        }

        // Spawning resets position to the offset point beside the player, facing to 1 and rotation
        // to zero, then marks the companion as spawned so this runs once until something clears
        // player.PlayerFrogSpawned.
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN) && !player.PlayerFrogSpawned && Time.time >= player.LastRegenerationTime + player.playerData.playerRegenerationData.regenerationCooldown)
        {
            transform.position = new Vector3(player.playerPositionVirtual.position.x + player.playerData.playerRegenerationData.regenerationObjOffsets.x * player.FacingDirection, player.playerPositionVirtual.position.y + player.playerData.playerRegenerationData.regenerationObjOffsets.y, player.playerPositionVirtual.position.z);
            facingDirection = 1;
            transform.rotation = Quaternion.Euler(0, 0, 0);
            ResetTurnTrigger();
            player.PlayerFrogSpawned = true;
        }

        if (player.PlayerFrogSpawned)
        {
            // Preparation time builds up every frame while the companion exists and is turned into
            // an animator stage below.
            player.RegenerationPrepareProgress += Time.deltaTime;
            
            UpdateTargetPosition();

            float distance = Vector2.Distance(transform.position, targetPosition);

            // Spring step: velocity grows by stiffness times the offset to the target, scaled by
            // deltaTime, so a larger gap pulls harder.
            speed += stiffness * Time.deltaTime * (targetPosition - transform.position);

            // Damping depends on distance: at maxDampingDistance, 5 by default, or farther
            // InverseLerp gives 0, which is clamped up to minDampingValue 0.1. At 2.5 it gives
            // 0.5, and at the target it gives 1, which means no damping.
            float dampingPower = Mathf.Clamp(Mathf.InverseLerp(maxDampingDistance, 0, distance), minDampingValue, 1f);

            // Raising the factor to deltaTime keeps damping the same across frame rates: at 0.1
            // per second and 60 frames per second each frame multiplies speed by about 0.962.
            speed *= Mathf.Pow(dampingPower, Time.deltaTime);

            transform.position += speed * Time.deltaTime;

            FaceTargetPosition();

            // Heal sound, animation and channeling react only while HealIsReady is true; Update
            // clears it when the companion is not spawned, and SetHealReady sets it again.
            if (HealIsReady)
            {
                if (player.RegenerationHealProgress > 0)
                {
                    if (!healChargeSoundInstanceIsActive)
                    {
                        StartChargeSoundInstance();
                    }

                    animator.SetBool("heal", true);
                }
                else
                {
                    if (healChargeSoundInstanceIsActive)
                    {
                        StopChargeSoundInstance();
                    }

                    animator.SetBool("heal", false);
                }

                // Pulse opacity and channeling run only while the player is below max health; for
                // example, heal progress 0.2 with the default multiplier 3 gives opacity 0.6.
                if (player.PlayerHealth.PlayerCurrentHealth < player.PlayerHealth.PlayerMaxHealth)
                {
                    GreenHealPulsesScript.currentOpacity = player.RegenerationHealProgress * frogPulsesProgressMultiplier;

                    // Starting a charge locks turning, parents the heal channeling object to the
                    // player's virtual position, and disables both channeling objects so the
                    // delayed SetChannelingObjActive gives them a fresh enable.
                    if (!isChargingHeal && player.RegenerationHealProgress > 0)
                    {
                        canTurn = false;
                        isChargingHeal = true;

                        healChannelingParentObj.transform.position = player.playerPositionVirtual.position;
                        healChannelingParentObj.transform.parent = player.playerPositionVirtual;

                        healChannelingParentObj.SetActive(false);
                        frogChannelingParentObj.SetActive(false);

                        Invoke("SetChannelingObjActive", 0.01f);
                    }
                    else if (isChargingHeal && player.RegenerationHealProgress <= 0)
                    {
                        // When heal progress returns to zero, the channeling particle systems are
                        // stopped instead of deactivated.
                        isChargingHeal = false;

                        for (int c = 0; c < healChannelingParticles.Length; c++)
                        {
                            healChannelingParticles[c].Stop();
                        }

                        for (int c = 0; c < frogChannelingParticles.Length; c++)
                        {
                            frogChannelingParticles[c].Stop();
                        }
                    }
                }
            }

            // Stage follows preparation progress against regenerationPrepareDuration, with
            // thresholds at 33%, 66% and 100%. For example, with a duration of 3, progress 2.0
            // passes 1.98 and gives stage 2.
            if (player.RegenerationPrepareProgress >= player.playerData.playerRegenerationData.regenerationPrepareDuration)
            {
                animator.SetInteger("stage", 3);
            }
            else if (player.RegenerationPrepareProgress >= player.playerData.playerRegenerationData.regenerationPrepareDuration * 0.66f)
            {
                animator.SetInteger("stage", 2);
            }
            else if (player.RegenerationPrepareProgress >= player.playerData.playerRegenerationData.regenerationPrepareDuration * 0.33f)
            {
                animator.SetInteger("stage", 1);
            }
            else
            {
                animator.SetInteger("stage", 0);
            }
        }
        else
        {
            // With no companion spawned, the animator gets stage -1 and the ready flag, charging
            // flag and particle objects are all cleared.
            animator.SetInteger("stage", -1);

            isChargingHeal = false;
            HealIsReady = false;
            healReadyParticles.SetActive(false);
            healChannelingParentObj.SetActive(false);
            frogChannelingParentObj.SetActive(false);
        }
    }

    public void StartChargeSoundInstance()
    {
        healChargeSoundInstanceIsActive = true;

        // The event instance is created on first use and reused afterwards; the flag set above
        // keeps Update from starting it again each frame.
        if (!healChargeSoundInstance.isValid())
        {
            healChargeSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerRegeneration_Charge);
            healChargeSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(player.playerPositionVirtual));
        }

        RuntimeManager.AttachInstanceToGameObject(healChargeSoundInstance, player.gameObject, false);
        healChargeSoundInstance.start();
    }

    public void StopChargeSoundInstance()
    {
        healChargeSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        healChargeSoundInstanceIsActive = false;
    }

    public void PlayBubbleSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerRegeneration_Bubble, transform.position);
    }

    public void PlayReadySound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerRegeneration_Ready, transform.position);
    }

    public void PlayHealSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerRegeneration_Burst, transform.position);
    }

    public void SetChannelingObjActive()
    {
        healChannelingParentObj.SetActive(true);
        frogChannelingParentObj.SetActive(true);
    }

    public void SetHealCompleteObjActive()
    {
        healCompleteParticles.SetActive(true);
    }

    public void HealComplete()
    {
        // Heal-complete particles are parented to whichever heal point UpdateTargetPosition uses,
        // then disabled and re-enabled 0.01 seconds later so they get a fresh enable.
        if (DrunkardScript.frogShouldHealDrunkard)
        {
            healCompleteParticles.transform.parent = DrunkardScript.frogHealPosition;
            healCompleteParticles.transform.position = DrunkardScript.frogHealPosition.position;
        }
        else
        {
            healCompleteParticles.transform.parent = player.playerPositionVirtual;
            healCompleteParticles.transform.position = player.playerPositionVirtual.position;
        }

        PlayHealSound();

        healCompleteParticles.SetActive(false);

        Invoke("SetHealCompleteObjActive", 0.01f);
    }

    public void FaceTargetPosition()
    {
        if (canTurn)
        {
            // Turning needs horizontal speed beyond minSpeedToTurn, 0.2 by default, in the
            // direction opposite to facing, so small drift near the target does not make it flip
            // back and forth.
            if ((facingDirection == 1 && speed.x < -minSpeedToTurn) || (facingDirection == -1 && speed.x > minSpeedToTurn))
            {
                Flip();
            }
        }
    }

    public void SetHealReady()
    {
        // Sound and particles for the ready state appear only while the player has health left,
        // but HealIsReady is set either way.
        if (player.PlayerHealth.PlayerCurrentHealth > 0)
        {
            PlayReadySound();

            healReadyParticles.SetActive(true);
        }

        HealIsReady = true;
    }

    public void SetCanTurnTrue()
    {
        // The pending turn trigger is cleared before turning is allowed again, so a trigger left
        // from a Flip during the locked period does not play late.
        ResetTurnTrigger();

        canTurn = true;
    }

    public void ResetTurnTrigger()
    {
        animator.ResetTrigger("turn");
    }

    public void Flip()
    {
        // Flip rotates 180 degrees about Y instead of changing the sprite's flipX, and fires the
        // animator's turn trigger.
        facingDirection *= -1;
        transform.Rotate(0, 180, 0);
        animator.SetTrigger("turn");
    }
}
