/*
 * Runs a timed follow minigame for the owl boy. Once the player comes close, the owl springs after
 * a point above the player for owlDuration seconds, with a timer sound and minigame music, and
 * blinks faster as time runs out. It cancels if the player walks away before it starts or if time
 * runs out. StartAscension takes its location from OwlBoyScript's state and tweens it there before
 * the ascension animation. Start restores the coat-only look at one of the three locations from
 * "npcOwlBoyState". The static startedToFollow flag is shared by all instances.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Video;

public class OwlBoyFollowScript : GenericNpcScript
{
    /// <summary>
    /// stiffness scales the spring pull toward the target; minDampingValue and maxDampingDistance
    /// shape the damping; minSpeedToTurn is the horizontal speed needed to turn around.
    /// </summary>
    [SerializeField] float stiffness = 1, minDampingValue = 0.1f, maxDampingDistance = 5, minSpeedToTurn = 0.2f;
    [SerializeField] private Vector2 owlFollowOffsetsFromPlayer = new Vector2(0, 1.22f);
    [SerializeField] private float owlDuration = 25;
    [SerializeField] private float blinkDuration = 0.5f, minBlinkDelay = 0.1f, maxBlinkDelay = 2, minBlinkColorValue = 0.5f;
    [SerializeField] private float ascensionStartTweenDuration = 1;
    [SerializeField] private float startToFollowMaxDistance = 3;
    [SerializeField] private float cancelStartFollowDistance = 7;
    /// <summary>
    /// Sorting layer names: the follow layer is used while following, and the ascension layer once
    /// the ascension tween ends.
    /// </summary>
    [SerializeField] private string ascensionLayer = "Enemy And Platforms", followLayer = "Black Foreground";
    private Vector3 speed, targetPosition;
    private Color workColor = Color.white;
    private int facingDirection = 1;
    [SerializeField] private EventReference burstSound, wingFlapSound, ascendSound, timerSound;
    [SerializeField] private GameObject transformParticles;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private OwlBoyScript owlBoy;
    [SerializeField] private Vector2 undergroundLeftAscendPosition, undergroundRightAscendPosition, castleBridgeAscendPosition;
    [SerializeField] private Vector2 ascendScreenShakeIntensityAndDuration = new Vector2(0.08f, 1);
    [SerializeField] private Transform undergroundParentObj, castleBridgeParentObj;
    [SerializeField] private GameObject coatObj;
    [SerializeField] private ParticleSystem[] ascensionGroundParticles;
    /// <summary>
    /// Static, so it is shared by every instance; it is cleared by OwlCancel and StartAscension.
    /// </summary>
    public static bool startedToFollow;
    private bool isBlinking;
    private float blinkStartTime, lastBlinkEndTime, currentBlinkDelay;
    private OwlBoyScript.OwlBoyState state;
    /// <summary>
    /// True only when Start finds no coat-only state; it controls all of the follow logic in
    /// Update.
    /// </summary>
    private bool notAscended;
    EventInstance soundInstance;
    /// <summary>
    /// Makes the first enable skip the reappear effects, so they play only on later re-enables.
    /// </summary>
    bool didFirstEnable;

    protected override void OnEnable()
    {
        if (didFirstEnable)
        {
            // States ordered before onlyCoat_UndergroundLeft count as not yet ascended; these
            // reappear with a burst and a reset speed.
            if (state < OwlBoyScript.OwlBoyState.onlyCoat_UndergroundLeft)
            {
                speed = Vector3.zero;
                spriteRenderer.color = Color.white;
                transformParticles.SetActive(true);
                AudioSingletonScript.Instance.PlayOneShot(burstSound, spriteRenderer.transform.position);
                spriteRenderer.gameObject.SetActive(true);
                anim.enabled = true;
            }
            else transformParticles.SetActive(false);
            ascensionGroundParticles[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            didFirstEnable = true;
        }

        base.OnEnable();
    }

    protected override void Start()
    {
        // With no saved key, state keeps its default value, which falls into the follower branch
        // below.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcOwlBoyState")) state = (OwlBoyScript.OwlBoyState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"]);

        // The three coat-only states attach to the matching parent and position, show only the
        // coat and disable the animator.
        if (state is OwlBoyScript.OwlBoyState.onlyCoat_UndergroundLeft)
        {
            transform.parent = undergroundParentObj;
            transform.localPosition = undergroundLeftAscendPosition;
            anim.enabled = false;
            spriteRenderer.gameObject.SetActive(false);
            coatObj.SetActive(true);
        }
        else if (state is OwlBoyScript.OwlBoyState.onlyCoat_UndergroundRight)
        {
            transform.parent = undergroundParentObj;
            transform.localPosition = undergroundRightAscendPosition;
            anim.enabled = false;
            spriteRenderer.gameObject.SetActive(false);
            coatObj.SetActive(true);
        }
        else if (state is OwlBoyScript.OwlBoyState.onlyCoat_CastleBridge)
        {
            transform.parent = castleBridgeParentObj;
            transform.localPosition = castleBridgeAscendPosition;
            anim.enabled = false;
            spriteRenderer.gameObject.SetActive(false);
            coatObj.SetActive(true);
        }
        else
        {
            spriteRenderer.gameObject.SetActive(true);
            spriteRenderer.sortingLayerName = followLayer;
            notAscended = true;
            // The follower starts inactive, and the re-enable branch of OnEnable plays its
            // reappearance.
            gameObject.SetActive(false);
            coatObj.SetActive(false);
        }

        base.Start();
    }

    protected override void Update()
    {
        if (notAscended)
        {
            // Before the follow starts, it begins within startToFollowMaxDistance and cancels at
            // cancelStartFollowDistance or more; in between, nothing happens. With the defaults, a
            // distance of 5 just waits.
            if (!startedToFollow && spriteRenderer.gameObject.activeSelf)
            {
                if (Vector2.Distance(transform.position, GameMaster.playerStaticRef.transform.position) <= startToFollowMaxDistance)
                {
                    FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.minigameMusic, true);
                    startedToFollow = true;
                    startTime = Time.time;
                    soundInstance = AudioSingletonScript.Instance.CreateEventInstance(timerSound);
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject);
                    soundInstance.start();
                }
                else if (Vector2.Distance(transform.position, GameMaster.playerStaticRef.transform.position) >= cancelStartFollowDistance) OwlCancel();
            }
            else if (startedToFollow)
            {
                if (Time.time >= startTime + owlDuration) OwlCancel();
                else
                {
                    UpdateTargetPosition();
                    float distanceBetweenTarget = Vector2.Distance(transform.position, targetPosition);
                    // The spring adds stiffness times the offset to the speed. The damp factor is
                    // 1 at the target and falls to minDampingValue at maxDampingDistance or
                    // beyond. Raising it to the power deltaTime keeps it per-second. With the
                    // defaults, a distance of 2.5 gives 0.5, so speed halves each second.
                    speed += stiffness * Time.deltaTime * (targetPosition - transform.position);
                    float dampFactor = Mathf.Clamp(Mathf.InverseLerp(maxDampingDistance, 0, distanceBetweenTarget), minDampingValue, 1);
                    speed *= Mathf.Pow(dampFactor, Time.deltaTime);
                    transform.position += speed * Time.deltaTime;
                    FaceTargetPosition();

                    // Progress from 0 to 1 drives the FMOD timer parameter and shortens the blink
                    // delay. With the defaults, at the halfway point the delay is 1.05 s.
                    float percentageOfOwlDuration = Mathf.InverseLerp(startTime, startTime + owlDuration, Time.time);
                    AudioSingletonScript.Instance.SetGlobalParameterByName("owlboy_timmer", percentageOfOwlDuration);
                    currentBlinkDelay = Mathf.Lerp(maxBlinkDelay, minBlinkDelay, percentageOfOwlDuration);

                    if (isBlinking)
                    {
                        float t = (Time.time - blinkStartTime) / blinkDuration;
                        // 1 - sin(t·π) runs from 1 to 0 and back to 1, so brightness dips to
                        // minBlinkColorValue at the middle of the blink (0.5 with the defaults).
                        float colorLerpValue = Mathf.Lerp(minBlinkColorValue, 1, 1 - Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI));
                        workColor.r = colorLerpValue;
                        workColor.g = colorLerpValue;
                        workColor.b = colorLerpValue;
                        spriteRenderer.color = workColor;

                        if (t >= 1)
                        {
                            isBlinking = false;
                            spriteRenderer.color = Color.white;
                            lastBlinkEndTime = Time.time;
                        }
                    }
                    else
                    {
                        if (Time.time >= lastBlinkEndTime + currentBlinkDelay)
                        {
                            isBlinking = true;
                            blinkStartTime = Time.time;
                        }
                    }
                }
            }
        }

        // This override does not call base.Update, so the timed character reveal is done here:
        // characters shown equal elapsed time times currentTextSpeed, until the whole string is
        // visible.
        if (currentDialogueBoxString != null)
        {
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length) targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - (float)startTime) * currentTextSpeed);
            AdjustIconSizeToFitText();
        }
    }

    public void OwlCancel()
    {
        // Acts only while the owl sprite is visible, so calls after the first cancel do nothing.
        if (spriteRenderer.gameObject.activeSelf)
        {
            // A cancel during the follow stops the timer sound and loads the hub music; a cancel
            // before the follow starts resumes the earlier music.
            if (startedToFollow)
            {
                soundInstance.stop(STOP_MODE.ALLOWFADEOUT);
                FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.hubMusic, true);
            }
            else FindObjectOfType<MusicManagerScript>().ResumeMusic();
            startedToFollow = false;
            owlBoy.SetAscensionTriggersTo(false);
            // Called by name after 2 s; renaming CallOwlFollowTimeOut would stop the callback
            // without a compile error.
            Invoke("CallOwlFollowTimeOut", 2);
            transformParticles.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(burstSound, spriteRenderer.transform.position);
            anim.enabled = false;
            spriteRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Interacting with the follower does nothing.
    /// </summary>
    public override void ActualInteractionMethod()
    {

    }

    public void CallOwlFollowTimeOut()
    {
        owlBoy.OwlFollowTimeOut();
    }

    private void UpdateTargetPosition()
    {
        // The x offset is mirrored by the player's facing, so the owl stays on the same side
        // relative to where the player looks.
        targetPosition.Set(GameMaster.playerStaticRef.playerCameraFollowTransform.position.x + (owlFollowOffsetsFromPlayer.x * GameMaster.playerStaticRef.FacingDirection), GameMaster.playerStaticRef.playerCameraFollowTransform.position.y + owlFollowOffsetsFromPlayer.y, 0);
    }

    public void FaceTargetPosition()
    {
        // It turns only when horizontal speed goes past minSpeedToTurn the other way, so small
        // changes near zero do not flip it.
        if ((facingDirection is 1 && speed.x < -minSpeedToTurn) || (facingDirection is -1 && speed.x > minSpeedToTurn)) Flip();
    }

    public void PlayWingFlapSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(wingFlapSound, spriteRenderer.transform.position);
    }

    public void ActivateCoat()
    {
        coatObj.SetActive(true);
    }

    public void FadeGroundParticles()
    {
        for (int i = 0; i < ascensionGroundParticles.Length; i++)
        {
            ascensionGroundParticles[i].Stop();
        }

        GameMaster.gameMasterStaticRef.QueueShakeCamera(ascendScreenShakeIntensityAndDuration.x, ascendScreenShakeIntensityAndDuration.y, 1);
    }

    public void StartAscension()
    {
        FindObjectOfType<MusicManagerScript>().StopMusic();
        // The timer sound is stopped, and the same instance field then holds the ascend sound,
        // attached to the sprite.
        soundInstance.stop(STOP_MODE.ALLOWFADEOUT);
        soundInstance = AudioSingletonScript.Instance.CreateEventInstance(ascendSound);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, spriteRenderer.gameObject);
        soundInstance.start();

        startedToFollow = false;
        spriteRenderer.color = Color.white;
        notAscended = false;
        // Both underground states pick their own spot; any other state goes to the castle bridge.
        state = owlBoy.currentState;
        Vector2 targetLocalPositon;

        if (state is OwlBoyScript.OwlBoyState.onlyCoat_UndergroundLeft)
        {
            transform.parent = undergroundParentObj;
            targetLocalPositon = undergroundLeftAscendPosition;
        }
        else if (state is OwlBoyScript.OwlBoyState.onlyCoat_UndergroundRight)
        {
            transform.parent = undergroundParentObj;
            targetLocalPositon = undergroundRightAscendPosition;
        }
        else
        {
            transform.parent = castleBridgeParentObj;
            targetLocalPositon = castleBridgeAscendPosition;
        }

        // The owl is turned to face the destination before the tween starts.
        if ((transform.localPosition.x > targetLocalPositon.x && facingDirection is 1) || (transform.localPosition.x < targetLocalPositon.x && facingDirection is -1)) Flip();
        // When the owl faces -1, the rotation of its dialogue box is reset to identity.
        if (facingDirection is -1) NpcDialogueBoxFadeTextScript.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

        transform.DOLocalMove(targetLocalPositon, ascensionStartTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // Once the owl is in place, it moves to the ascension layer and plays the burst, the
            // animation trigger and the ground particles.
            spriteRenderer.sortingLayerName = ascensionLayer;
            transformParticles.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(burstSound, spriteRenderer.transform.position);
            anim.SetTrigger("trigger");
            ascensionGroundParticles[0].transform.parent.gameObject.SetActive(true);
        });
    }

    public void FinishAscension()
    {
        spriteRenderer.gameObject.SetActive(false);
        anim.enabled = false;
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.hubMusic, true);

    }

    public void Flip()
    {
        // The whole transform turns 180° on y instead of flipping the sprite, so child objects
        // turn with it.
        facingDirection *= -1;

        transform.Rotate(0, 180, 0);
    }

    public void StartFinalDialogue()
    {
        inDialogue = true;
        NpcDialogueBoxFadeTextScript.ActivateObj();
        // Uses whatever block currentNpcDialogueBlock holds at call time.
        ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
    }

    public void EndFinalDialogue()
    {
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
    }
}
