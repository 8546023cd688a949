/*
 * Runs a grudge-spirit NPC whose saved state, stored as an int under "npcVengefulSpiritState" in
 * the persistent data dictionary, decides whether it shows a summon sphere, haunts the area, or
 * stays switched off. SpawnNpcSphereIfPossible creates the first state once enough summon currency
 * is stored, and ActivateNpc advances summon_ball to normal and prepares the attack sound. In the
 * normal state Update loops: hidden until the player stays near, fade in along appearCurve, attack
 * after being watched long enough, then fade out or vanish through Disappear. TakeHit vanishes,
 * starts a scythe execution, or on RedExecution saves the ascended state for good.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class VengefulSpiritScript : MonoBehaviour, IDamageable
{
    
    /// <summary>
    /// Saved as its int value, so member order fixes the stored numbers: summon_ball 0, normal 1,
    /// ascended 2.
    /// </summary>
    public enum VengefulSpiritState
    {
        summon_ball,
        normal,
        ascended,
    }
    
    #region INSPECTOR VARIABLES
    
    /// <summary>
    /// Measured on the x axis only, between this object and target 0.
    /// </summary>
    [SerializeField] private float playerDistanceToSurge = 1f;
    /// <summary>
    /// With the defaults, a player between 1 and 1.5 units away neither triggers a surge nor
    /// cancels a visible spirit.
    /// </summary>
    [SerializeField] private float playerDistanceToCancel = 1.5f;
    /// <summary>
    /// Seconds counted from the surge itself, so the fade-in time is included.
    /// </summary>
    [SerializeField] private float lookingTimeToAttack = 2f;
    [SerializeField] public int damage = 1;
    /// <summary>
    /// Seconds the player must stay in surge range, counted from timeOfDisappear, before the spirit
    /// reappears.
    /// </summary>
    [SerializeField] private float playerInRangeTimeToSurge = 0.5f;
    /// <summary>
    /// Added to Time.time on an instant vanish and on activation, so the next surge comes no sooner
    /// than this plus playerInRangeTimeToSurge.
    /// </summary>
    [SerializeField] private float delayToSurgeAfterDisappear = 2f;
    
    //BOSS DIALOGUE STUFF
    [SerializeField] private string kamiDialogueString;
    
    [SerializeField] private GameObject activeNpcObj;
    /// <summary>
    /// Shown while the state is summon_ball.
    /// </summary>
    [SerializeField] private GameObject inactiveNpcObj;
    
    /// <summary>
    /// x is the shake intensity and y its duration.
    /// </summary>
    [SerializeField] private Vector2 attackScreenShakeIntensityAndDuration;
    
    //ABILITY STUFF
    [SerializeField] private HitEffectsScript hitEffectsScript;
    /// <summary>
    /// Turned on by EnableHurtbox and off whenever the spirit vanishes.
    /// </summary>
    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private SpriteRenderer spriteRenderer;
    /// <summary>
    /// For both curves the last key's time is the fade length and the curve value is the sprite
    /// alpha.
    /// </summary>
    [SerializeField] private AnimationCurve disappearCurve;
    [SerializeField] private AnimationCurve appearCurve;
    [SerializeField] private Animator anim;
    [SerializeField] private AfterimageObjScript afterimageObj;
    
    //EXECUTION BOSS
    [SerializeField] private Transform redExecutionPosition;
    //ACHIEVEMENT STUFF
    [SerializeField] private GameObject deathParticles;
    /// <summary>
    /// The parent of entry 0 is toggled with the normal state, so the array must not be empty.
    /// </summary>
    [SerializeField] private ParticleSystem[] fogParticles;

    #endregion
    
    //TIMING STUFF
    float lookStartTime;
    /// <summary>
    /// May lie in the future after an instant vanish; entering range only ever raises it.
    /// </summary>
    float timeOfDisappear;
    
    /// <summary>
    /// Seconds into whichever fade is running; reset to 0 at the start of each.
    /// </summary>
    float curveTime;
    

    bool isExiting;
    bool isAttacking;
    /// <summary>
    /// In Update surging wins over exiting, and either one blocks the idle checks.
    /// </summary>
    bool isSurging;

    /// <summary>
    /// Edge flag so timeOfDisappear is adjusted only on the frame the player enters range.
    /// </summary>
    bool playerIsNear;
    
    private VengefulSpiritState currentState;
    
    [SerializeField] private EventReference soundAttack;
    [SerializeField] private EventReference soundDisappear;
    [SerializeField] private EventReference soundEyes;
    /// <summary>
    /// Created in ActivateNpc, started only when an attack begins, stopped with fade-out on every
    /// Disappear call.
    /// </summary>
    FMOD.Studio.EventInstance attackSoundInstance;

    /// <summary>
    /// Keeps the Kami comment to at most one per instance.
    /// </summary>
    private bool kamiAlreadyCommented;
    
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private void OnEnable()
    {
        deathParticles.SetActive(false);
        // OnEnable runs before Start, so on first enable currentState still holds its default
        // summon_ball and the fog stays off until ActivateNpc.
        fogParticles[0].transform.parent.gameObject.SetActive(currentState == VengefulSpiritState.normal);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        //As of MAY 2025, VS can have one of three states, which are defined in the VengefulSpiritState enum. We load the right one
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcVengefulSpiritState"))
        {
            // int.Parse throws on non-numeric text; a number matching no branch leaves the object
            // untouched.
            currentState = (VengefulSpiritState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcVengefulSpiritState"]);
            if (currentState == VengefulSpiritState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState == VengefulSpiritState.normal)
            {
                // With the state already normal, ActivateNpc skips the save and only sets up fog,
                // sound and surge delay.
                ActivateNpc();
            }
            else if (currentState == VengefulSpiritState.ascended)
            {
                gameObject.SetActive(false);
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // Only the normal state has behaviour; summon_ball waits for ActivateNpc.
        if (currentState == VengefulSpiritState.normal)
        {
            // if disappearing or surging, do appropriate actions
            if (isSurging)
            {
                // Example: with the appear curve's last key at 0.5 s, roughly 0.5 s after Surge
                // the alpha is forced to 1 and surging ends.
                curveTime += Time.deltaTime;
                //if the animation curve has ended, reset stuff
                if (curveTime >= appearCurve.keys[appearCurve.keys.Length-1].time)
                {
                    isSurging = false;
                    spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 1);
                }
                else
                {
                    spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color,
                        appearCurve.Evaluate(curveTime));
                }
            }
            else if (isExiting)
            {
                curveTime += Time.deltaTime;
                //if the animation curve has ended, reset stuff
                if (curveTime >= disappearCurve.keys[disappearCurve.keys.Length-1].time)
                {
                    // Same end state as an instant Disappear, except timeOfDisappear gets no extra
                    // delay and no afterimage or Kami comment happens.
                    hurtbox.enabled = false;
                    isAttacking = false;
                    isExiting = false;
                    spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color,0f);
                    spriteRenderer.gameObject.SetActive(false);
                    timeOfDisappear = Time.time;
                }
                else
                {
                    spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color,
                        disappearCurve.Evaluate(curveTime));
                }
            }
            
            //IDLE--ListIndex always 0 here since there is no detection collider as of writing--
            else if (!isAttacking)
            {
                //if invisible, check how long the player is in range to make him appear again, if not, disappear
                if (spriteRenderer.gameObject.activeSelf)
                {
                    // Only target 0 is checked, and a dead player also cancels.
                    if (Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) >= playerDistanceToCancel || GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= 0)
                    {
                        // Fading rather than instant, so no surge delay is added when it finishes.
                        Disappear(false);
                    }
                    else if (Time.time >= lookStartTime+lookingTimeToAttack)
                    {
                        // Example: a surge at t=10 with lookingTimeToAttack 2 attacks at t=12,
                        // checked only after the fade-in ends because surging takes the first
                        // branch.
                        attackSoundInstance.start();
                        anim.SetTrigger("attack");
                        // Blocks the idle checks until Disappear or the end of a fade-out clears
                        // it.
                        isAttacking = true;
                    }
                }
                else
                {
                    if (Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= playerDistanceToSurge && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 0)
                    {
                        if (!playerIsNear)
                        {
                            playerIsNear = true;
                            // Keeps the later of now and timeOfDisappear: vanishing instantly at
                            // t=5 with delay 2 gives 7, entering range at t=6 keeps 7 and the
                            // surge comes at 7.5; entering at t=20 gives a surge at 20.5.
                            timeOfDisappear = Mathf.Clamp(Time.time, timeOfDisappear, float.MaxValue);
                        }
                        if (Time.time >= timeOfDisappear + playerInRangeTimeToSurge)
                        {
                            Surge(); 
                            lookStartTime = Time.time;
                        }
                    }
                    else
                    {
                        // Resets the edge flag so the next entry restarts the wait from that
                        // moment.
                        playerIsNear = false;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Starts the fade-in from full transparency and clears isExiting, abandoning any fade-out in
    /// progress.
    /// </summary>
    public void Surge()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundEyes, gameObject.transform.position);
        curveTime = 0;
        isSurging = true;
        isExiting = false;
        spriteRenderer.gameObject.SetActive(true);
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color,0f);
    }

    /// <summary>
    /// Parameterless form that always vanishes instantly.
    /// </summary>
    public void Disappear()
    {
        Disappear(true);
    }
    
    public void Disappear(bool instantly)
    {
        // Sound is stopped and the disappear sound played on every call, even a repeated fade-out
        // call that changes nothing else.
        attackSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
        AudioSingletonScript.Instance.PlayOneShot(soundDisappear, gameObject.transform.position);
        
        //disappear immediately
        if (instantly)
        {
            afterimageObj.SpawnAfterimage();
            hurtbox.enabled = false;
            isAttacking = false;
            isExiting = false;
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color,0f);
            spriteRenderer.gameObject.SetActive(false);
            timeOfDisappear = Time.time + delayToSurgeAfterDisappear;
            // An empty string means the spirit has no Kami comment.
            if (kamiDialogueString != "" && !kamiAlreadyCommented)
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
        //else fade away until normal state
        else if (!isExiting)
        {
            isAttacking = false;
            isSurging = false;
            isExiting = true;
            curveTime = 0;
        }
    }

    public void EnableHurtbox()
    {
        hurtbox.enabled = true;
    }

    public void AttackShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(attackScreenShakeIntensityAndDuration.x,attackScreenShakeIntensityAndDuration.y, GameMaster.ShakeCameraPriority.Enemy);
    }
    
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits count only while visible and not fading out; a spirit still fading in can be hit.
        if (!isExiting && spriteRenderer.gameObject.activeSelf)
        {
            // RedExecution saves the ascended state so Start disables the spirit on later loads,
            // then restores HUD, input and pausing.
            if (hitEffect == HitEffectsScript.HitEffect.RedExecution)
            {
                GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_GRUDGE");
                currentState = VengefulSpiritState.ascended;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcVengefulSpiritState"] = ((int)currentState).ToString();
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
                // Restores the input and pause flags the Scythe branch turns off.
                GameMaster.GameplayInputsAreActive = true;
                GameMaster.gameCanBePaused = true;
                activeNpcObj.SetActive(false);
                deathParticles.SetActive(true);

                for (int i = 0; i < fogParticles.Length; i++)
                {
                    fogParticles[i].Stop();
                }
            }
            else if (hitEffect == HitEffectsScript.HitEffect.Scythe)
            {
                // Scythe starts an execution instead of damage: input and pausing stop, the sprite
                // moves to the UI sorting layer, and this object is registered as the damageable
                // being executed.
                GameMaster.GameplayInputsAreActive = false;
                GameMaster.gameCanBePaused = false;
                spriteRenderer.sortingLayerName = "UI";
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();
                // The execution prefab is parented to this spirit at redExecutionPosition.
                Instantiate(GameMaster.playerStaticRef.playerData.playerScytheData.scytheExecutionPrefabObj, redExecutionPosition.position, Quaternion.Euler(0, 0, 0), transform);
            }
            else
            {
                // Any other effect just plays its hit effects and vanishes instantly, adding the
                // surge delay.
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
                Disappear();
            }

            // Set for every accepted hit, whatever its effect.
            HasTakenHit = true;
        }
    }

    /// <summary>
    /// One-time move to summon_ball: needs a stored currency count at least the player's summon
    /// price and no saved state yet.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency"))
        {
            int currentCost = int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]);
            // An existing state key blocks this, so a spirit already summoned, active or ascended
            // cannot be summoned again.
            if (currentCost >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcVengefulSpiritState"))
            {
                inactiveNpcObj.SetActive(true);
                currentState = VengefulSpiritState.summon_ball;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcVengefulSpiritState"] = ((int)currentState).ToString();
                // Currency is spent by removing its key, then both changes are saved together.
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            }
        }
    }
    
    //Called from the summon ball when reaching its destination
    public void ActivateNpc()
    {
        // The state only advances from summon_ball; calls in the normal state, as from Start, skip
        // the save.
        if (currentState == VengefulSpiritState.summon_ball)
        {
            currentState = VengefulSpiritState.normal;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcVengefulSpiritState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
           
        }
        fogParticles[0].transform.parent.gameObject.SetActive(currentState == VengefulSpiritState.normal);
        // A new instance each call, positioned once at where the spirit stands now.
        attackSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(soundAttack);
        attackSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        timeOfDisappear = Time.time + delayToSurgeAfterDisappear;
    }
}
