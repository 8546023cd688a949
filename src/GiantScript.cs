/*
 * Drives a giant NPC whose progress is kept in persistentGameDataDictionary under "npcGiantState"
 * as a GiantState integer. SpawnNpcSphereIfPossible moves it to summon_ball once enough summon
 * currency has been saved. ActivateNpc promotes it to peeking. While peeking, Update aims the
 * pupil and leans the head toward the first enemy target, and calls Blinded when the player blinks
 * nearby, which saves the eyepatch state. GiantHandHitbox reads currentState and the public damage
 * and push fields.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;

public class GiantScript : MonoBehaviour
{
    [SerializeField] public float handSmashDamage = 2;

    [SerializeField] public float handLeaveDamage = 1;

    /// <summary>
    /// x is the knockback speed and y the stun and knockback duration, both used by
    /// GiantHandHitbox.
    /// </summary>
    [SerializeField] public Vector2 handSmashPushSpeedAndDuration = new Vector2(13.0f, 0.3f);

    [SerializeField] private string kamiDialogueString;

    [SerializeField] private GameObject activeNpcObj;

    [SerializeField] private GameObject inactiveNpcObj;

    [SerializeField] private GameObject spriteSurgeTrigger;

    [SerializeField] private Animator anim;

    [SerializeField] private GameObject pupil;

    private Tween currentEyeTween;

    private Tween currentHeadTween;

    [SerializeField] private float blindPupilScale = 0.05f;

    [SerializeField] private float blindPupilTweenDuration = 0.5f;

    [SerializeField] private float blindPupilTweenDelay = 0.2f;

    [SerializeField] private GameObject head;

    [SerializeField] private GameObject eyePatch;

    [SerializeField] private GameObject tanukiMark;

    [SerializeField] private SpriteRenderer eyeDrawingSpriteRenderer;

    [SerializeField] private SpriteRenderer handSpriteRenderer;

    [SerializeField] private Sprite[] tanukiEyeDrawings;

    [SerializeField] private Vector2 maxPupilOffsets;

    [SerializeField] private Vector2 maxHeadOffsets;

    private float angle;

    private Vector3 currentHeadOffset;
    
    private Vector2 currentPupilOffset;

    private Vector3 startingHeadLocalPos;

    [SerializeField] private float leaningHeadOffsetZ = -0.2f;

    [SerializeField] private float pupilMinOffsetToMove = 0.1f;

    [SerializeField] private float pupilMoveDuration = 0.5f;

    [SerializeField] private float minDistanceToLeanHead = 5.0f;

    [SerializeField] private float headMoveDuration = 0.2f;

    [SerializeField] private float headStopLeaningMoveDuration = 15;

    [SerializeField] private string handFrontLayer = "Foreground";

    [SerializeField] private string handBackLayer = "Front Background";

    [SerializeField] private Vector2 handScreenShakeIntensityAndDuration = new Vector2(0.2f, 0.8f);

    [SerializeField] private Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.8f);

    private bool isBlinded;

    [SerializeField] private FMODUnity.EventReference soundSurge;

    [SerializeField] private FMODUnity.EventReference soundAchievement;

    private bool kamiAlreadyCommented = false;

    /// <summary>
    /// Read by GiantHandHitbox to choose damage. Holds blinded only at runtime, because Blinded
    /// saves eyepatch instead.
    /// </summary>
    public GiantState currentState;

    private void Awake()
    {
        startingHeadLocalPos = head.transform.localPosition;
    }

    private void OnEnable()
    {
        // Runs before Start, while currentState still holds its default summon_ball, so the first
        // enable skips this; later enables in peeking or eyepatch reset the pupil scale and turn
        // the surge trigger on.
        if (currentState != GiantState.summon_ball && currentState != GiantState.blinded)
        {
            pupil.transform.localScale = Vector3.one * 0.15f;

            spriteSurgeTrigger.SetActive(true);
        }

        DeactivateSprite();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start turns the trigger off again; only ActivateNpc, reached for saved states above
        // summon_ball, turns it back on.
        spriteSurgeTrigger.SetActive(false);

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcGiantState"))
        {
            // Saved values come from SpawnNpcSphereIfPossible (summon_ball), ActivateNpc (peeking)
            // or Blinded (eyepatch). summon_ball shows the inactive object, and any later state
            // goes through ActivateNpc.
            currentState = (GiantState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcGiantState"]);

            if (currentState == GiantState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }

            else if (currentState > GiantState.summon_ball)
            {
                ActivateNpc();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // No tracking before the giant is activated, or once it is blinded or patched.
        if (currentState <= GiantState.summon_ball || isBlinded)
        {
            return;
        }

        // Angle in radians from the pupil's parent to the first entry of
        // CurrentTargetForEnemiesList.
        angle = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - pupil.transform.parent.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - pupil.transform.parent.position.x);

        // Maps the angle onto an ellipse; with max offsets (0.2, 0.1) and a target straight above
        // (angle π/2), the pupil goal is (0, 0.1).
        currentPupilOffset.Set(maxPupilOffsets.x * Mathf.Cos(angle), maxPupilOffsets.y * Mathf.Sin(angle));

        // The tween restarts only when the goal has drifted at least pupilMinOffsetToMove, so a
        // new tween is not started every frame.
        if (Vector2.Distance(pupil.transform.localPosition, currentPupilOffset) >= pupilMinOffsetToMove)
        {
            KillPupilTween();

            currentEyeTween = pupil.transform.DOLocalMove(currentPupilOffset, pupilMoveDuration).SetEase(Ease.Linear).OnComplete(() =>
            {
                currentEyeTween = null;
            });
        }

        // Checks the player, not the enemy target list: a blink within 0.5 s while within
        // minDistanceToLeanHead blinds the giant.
        if (Vector2.Distance(GameMaster.playerStaticRef.transform.position, transform.position) <= minDistanceToLeanHead && Mathf.Abs(Time.time - GameMaster.playerStaticRef.LastPlayerBlinkTime) <= 0.5f)
        {
            Blinded();
        }

        else
        {
            if (Vector2.Distance(GameMaster.CurrentTargetForEnemiesList[0].position, transform.position) <= minDistanceToLeanHead)
            {
                // The head uses the same ellipse around its starting position, with z pushed to
                // leaningHeadOffsetZ to mark it as leaning.
                currentHeadOffset.Set(startingHeadLocalPos.x + maxHeadOffsets.x * Mathf.Cos(angle), startingHeadLocalPos.y + maxHeadOffsets.y * Mathf.Sin(angle), leaningHeadOffsetZ);

                // Uses the same pupil-drift test, so the head re-tweens only on the frames the
                // pupil does.
                if (Vector2.Distance(pupil.transform.localPosition, currentPupilOffset) >= pupilMinOffsetToMove)
                {
                    KillHeadTween();

                    currentHeadTween = head.transform.DOLocalMove(currentHeadOffset, headMoveDuration).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        currentHeadTween = null;
                    });
                }
            }

            else if (Mathf.Abs(startingHeadLocalPos.z - head.transform.localPosition.z) >= 0.01f && currentHeadTween == null)
            {
                KillHeadTween();

                currentHeadOffset = startingHeadLocalPos;

                currentHeadTween = head.transform.DOLocalMove(currentHeadOffset, headStopLeaningMoveDuration).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    currentHeadTween = null;
                });
            }
        }
    }

    /// <summary>
    /// Kills the tween but leaves the field set; each caller assigns a new tween right after.
    /// </summary>
    public void KillPupilTween()
    {
        if (currentEyeTween != null)
        {
            currentEyeTween.Kill();
        }
    }

    public void KillHeadTween()
    {
        if (currentHeadTween != null)
        {
            currentHeadTween.Kill();
        }
    }

    /// <summary>
    /// Called once, since it sets isBlinded and Update returns early from then on.
    /// </summary>
    public void Blinded()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundAchievement, transform.position);

        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);

        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_GIANT");

        currentState = GiantState.blinded;

        // Saves eyepatch rather than blinded, so a reload runs ActivateNpc and shows the patch.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcGiantState"] = ((int)GiantState.eyepatch).ToString();

        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();

        anim.SetTrigger("blindTrigger");

        isBlinded = true;

        KillPupilTween();

        currentEyeTween = pupil.transform.DOLocalMove(Vector2.zero, pupilMoveDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentEyeTween = null;
        });

        // Not stored in currentEyeTween, so KillPupilTween does not stop this shrink.
        pupil.transform.DOScale(Vector3.one * blindPupilScale, blindPupilTweenDuration).SetEase(Ease.OutBounce).SetDelay(blindPupilTweenDelay).OnComplete(() =>
        {
        });

        KillHeadTween();

        currentHeadOffset = startingHeadLocalPos;

        currentHeadTween = head.transform.DOLocalMove(currentHeadOffset, headStopLeaningMoveDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentHeadTween = null;
        });
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Needs the currency entry, at least the player's npcCurrencyToSummon of it, and no saved
        // giant state, so it can succeed only once per save.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcGiantState") == false)
        {
            currentState = GiantState.summon_ball;

            inactiveNpcObj.SetActive(true);

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcGiantState"] = ((int)currentState).ToString();

            // Spends the currency by removing the entry before saving.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");

            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        // Promotes only from summon_ball; a peeking or eyepatch giant keeps its state.
        if (currentState == GiantState.summon_ball)
        {
            currentState = GiantState.peeking;

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcGiantState"] = ((int)currentState).ToString();
        }

        // The tanuki drawing needs both the eyepatch state and a saved npcTanukiState above 0;
        // Random.Range with integers excludes the upper bound, so any sprite in the array can be
        // chosen.
        if (currentState == GiantState.eyepatch && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) > 0)
        {
            eyeDrawingSpriteRenderer.enabled = true;

            eyeDrawingSpriteRenderer.sprite = tanukiEyeDrawings[Random.Range(0, tanukiEyeDrawings.Length)];

            tanukiMark.SetActive(true);
        }

        else
        {
            eyeDrawingSpriteRenderer.enabled = false;

            tanukiMark.SetActive(false);
        }

        eyePatch.SetActive(currentState == GiantState.eyepatch);

        // Keeps Update idle for a giant restored with its eyepatch.
        isBlinded = currentState == GiantState.eyepatch;

        spriteSurgeTrigger.SetActive(true);
    }

    public void ActivateSprite()
    {
        // The surge sound plays only when the sprite was actually hidden, so repeated calls are
        // silent.
        if (activeNpcObj.activeSelf == false)
        {
            AudioSingletonScript.Instance.PlayOneShot(soundSurge, transform.position);

            activeNpcObj.SetActive(true);
        }
    }

    public void DeactivateSprite()
    {
        activeNpcObj.SetActive(false);
    }

    public void SetHandLayerBack()
    {
        handSpriteRenderer.sortingLayerName = handBackLayer;
    }

    public void SetHandLayerFront()
    {
        handSpriteRenderer.sortingLayerName = handFrontLayer;
    }

    public void HandShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(handScreenShakeIntensityAndDuration.x, handScreenShakeIntensityAndDuration.y, 2);
    }

    public void KamiComment()
    {
        // Once per object, and only when the player is within minDistanceToLeanHead.
        if (kamiDialogueString != "" && kamiAlreadyCommented == false && Vector2.Distance(GameMaster.playerStaticRef.transform.position, transform.position) <= minDistanceToLeanHead)
        {
            kamiAlreadyCommented = true;

            FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);

        }
    }

    /// <summary>
    /// Start and Update compare states with &lt; and &gt;, so the values must stay in ascending
    /// order of progression.
    /// </summary>
    public enum GiantState
    {
        summon_ball = 0,
        peeking = 1,
        blinded = 2,
        eyepatch = 3,
    }
}
