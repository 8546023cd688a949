/*
 * Runs a training-dummy NPC through four saved stages: a summon ball, a dummy with its head on, a
 * revealed monster, and a headless remnant. While the head is on, hits never reduce health. Side
 * hits drain an attack counter that makes the dummy swing back, and once the player is close,
 * grounded and at one health point, it spawns a grab hand. PlayerGrabbed switches to the monster
 * stage, where pooled hands attack the target on a cooldown until RealDummyTookDamage drains its
 * health and RealDummyDefeated saves the headless stage. The stage is stored as an integer string
 * under "npcDummyState" in the persistent dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;

[RequireComponent(typeof(HitEffectsScript))]
public class DummyScript : MonoBehaviour, IDamageable
{
    /// <summary>
    /// The integer values are what gets saved, and Start and ActivateNpc compare against 0 and
    /// "greater than 0", so reordering these members changes the meaning of existing save slots.
    /// </summary>
    public enum DummyState
    {
        summon_ball,
        headOn,
        monster,
        headless
    }

    [SerializeField] EventReference auraSound, revealSound, deathSound, revealedHurtSound;
    [SerializeField] string kamiDialogueString;
    [SerializeField] GameObject activeNpcObj, inactiveNpcObj;

    [SerializeField] Animator anim;
    [SerializeField] GameObject dummyPlayerCollider;
    [SerializeField] GameObject realBodyPlayerCollider;
    [SerializeField] SpriteRenderer dummySpriteRenderer;
    /// <summary>
    /// Evaluated against seconds since the last hit; a blink ends only once the curve reaches 1, so
    /// the curve must get there or the material keeps updating every frame.
    /// </summary>
    [SerializeField] public AnimationCurve blinkCurve;
    [SerializeField] Color falseBodyHurtColor, realBodyHurtColor;

    [SerializeField] public float dummyAttackDamage = 1f;
    [SerializeField] float dummyAttackCounterDuration = 1f;
    /// <summary>
    /// Side-hit damage the headed dummy absorbs before it strikes back. For example, with 45 here
    /// and 15-damage hits, three side hits in a row trigger an attack, as long as each lands within
    /// dummyAttackCounterDuration of the previous one.
    /// </summary>
    [SerializeField] float dummyAttackHurtTotal = 45f;
    [SerializeField] GameObject handObj;
    [SerializeField] Animator realBodyAnim;
    [SerializeField] Vector2 verticalAtkMinAndMaxOffsetX = new Vector2(-0.2f, 0.2f);
    [SerializeField] public float verticalAtkDashDistance = 2f;
    [SerializeField] public float verticalAtkDashDuration = 0.1f;
    [SerializeField] Vector2 horizontalAtkMinAndMaxOffsetX = new Vector2(-0.2f, 0.2f);
    [SerializeField] public float horizontalAtkDashDistance = 3f;
    [SerializeField] public float horizontalAtkDashDuration = 0.1f;
    [SerializeField] float verticalAtkGroundHeight, horizontalAtkGroundHeight;
    [SerializeField] int playerMinHealthToForeshadow = 3;
    [SerializeField] ParticleSystem[] foreshadowingParticles, realDummyIdleParticles;
    [SerializeField] GameObject realDummyRevealParticles;

    [SerializeField] float realDummyMaxHealth = 200f;
    
    /// <summary>
    /// The left distance is used when the target is left of the dummy sprite, the right one when it
    /// is to the right, so the reach can differ per side.
    /// </summary>
    [SerializeField] float maxTargetDistanceToAttackLeft = 7f, maxTargetDistanceToAttackRight = 3f, maxPlayerDistanceToGrab = 3f;
    [SerializeField] float handAttackStartCooldown = 2f;
    [SerializeField] public Vector2 grabFinalOffsets = new Vector2(0f, 0f);
    [SerializeField] public float grabMoveDuration = 3f;
    [SerializeField] float grabGroundHeight = -2.67f;
    [SerializeField] public float grabMaxDistanceToSucceed = 0.5f;
    [SerializeField] float grabAttemptCooldown = 3f;

    [SerializeField] Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.7f);
    [SerializeField] Vector2 handAttacksScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.4f);

    [SerializeField] float headOnHurtboxHeight = 1.641f, headlessHurtboxHeight = 0.91f;
    /// <summary>
    /// dpsCounterForComment is a threshold in counted hits per second, measured over a window of at
    /// least dpsCounterMaxDuration seconds.
    /// </summary>
    [SerializeField] float dpsCounterMaxDuration = 3f, dpsCounterForComment = 45f;


    /// <summary>
    /// ActivateObjFromPool takes reusable objects out of this list; nothing in this class adds to
    /// it.
    /// </summary>
    public List<GameObject> objectPool;
    public DummyState currentState;
    bool isBlinking, realBodyBlinking;
    float blinkCurveTime, realBodyBlinkCurveTime;
    public float lastAttackTime;
    float lastGrabAttemptTime;
    public Material RealBodyMaterial { get; private set; }
    Material dummyMaterial;
    [SerializeField] HitEffectsScript hitEffectsScript;
    [SerializeField] BoxCollider2D thisCollider;
    float dummyAttackCounter;
    float lastHurtTime;
    bool isAttacking;
    float currentRealDummyHealth;
    public int attackDirection;
    /// <summary>
    /// Each counter is reset by the other attack type, which lets Update cap either attack at two
    /// in a row.
    /// </summary>
    int consecutiveVerticalAttacks, consecutiveHorizontalAttacks;
    bool kamiAlreadyCommented;
    float dpsCountStartTime;
    int dpsCounter;

    /// <summary>
    /// The aura loop is created on first use and then reused by later start and stop calls.
    /// </summary>
    EventInstance soundInstance;


    #region IDamageable
    public bool CanTakeHit { get; set; }
    public bool HasTakenHit { get; set; }
    public bool NewAttackWithHitbox { get; set; }
    #endregion


    // Dummy inicia invencível, e se tentar tomar dano chama isso
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // The NoEffectTarget type is passed for every hit, whatever the stage.
        hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider,HitEffectsScript.TargetType.NoEffectTarget);

        HasTakenHit = true;

        Vector2 pointOfDamage = thisCollider.ClosestPoint(attackerCollider.bounds.center);

        // While an attack animation plays, or with no animator, hits still blink and count for DPS
        // but no longer drain the counter.
        if (anim != null && !isAttacking)
        {
            // Counts as a hit from above only when the closest point lies within 0.01 of the
            // collider's top edge and inside its horizontal extent; such hits play an animation
            // but leave the attack counter alone.
            if(pointOfDamage.y > thisCollider.bounds.center.y + thisCollider.bounds.extents.y - 0.01f && Mathf.Abs(pointOfDamage.x - thisCollider.bounds.center.x) < thisCollider.bounds.extents.x)
                anim.SetTrigger("fromAbove");
            else if (pointOfDamage.x > thisCollider.bounds.center.x)
            {
                anim.SetTrigger("fromRight");
                dummyAttackCounter -= amount;
            }
            else
            {
                anim.SetTrigger("fromLeft");
                dummyAttackCounter -= amount;
            }
        }

        lastHurtTime = Time.time;

        #region BlueGemUnique
        // Only basic attacks feed the DPS check in Update; the window start is taken on the first
        // hit after a reset.
        if (hitEffect == HitEffectsScript.HitEffect.Basic_Attack)
        {
            if (dpsCounter <= 0)
                dpsCountStartTime = Time.time;
            dpsCounter++;
        }
        #endregion

        if (dummySpriteRenderer != null)
        {
            isBlinking = true;
            blinkCurveTime = 0;
        }

    }


    private void Awake()
    {
        objectPool = new List<GameObject>();
        dummyAttackCounter = dummyAttackHurtTotal;
        
        isBlinking = false;
        // Created in Awake so that DummyShadowScript.Start can already assign it; it is a copy of
        // the dummy material tinted with the real body's hurt colour.
        RealBodyMaterial = Instantiate(dummySpriteRenderer.material);
        RealBodyMaterial.SetColor("_AddedColor", realBodyHurtColor);

    }

    private void OnEnable()
    {
        // Both the headless and the monster stages show the headless animation.
        if (anim.isActiveAndEnabled)
            anim.SetBool("headless", currentState == DummyState.headless || currentState == DummyState.monster);

        // The foreshadowing particles' parent starts hidden on every enable; Update turns it back
        // on when the player's health is low.
        foreshadowingParticles[0].transform.parent.gameObject.SetActive(false);
        realDummyRevealParticles.SetActive(false);
    }

    private void Start()
    {
        // Runs first so that a freshly written state 0 is read back by the load branch below.
        SpawnNpcSphereIfPossible();

        // The hurtbox stays off until ActivateNpc runs.
        thisCollider.enabled = false;
        // Define collider inicial do BichoDoCompleto
        realBodyPlayerCollider.SetActive(false);
        dummyPlayerCollider.SetActive(true);
        realBodyAnim.gameObject.SetActive(false);

        // Inicia efeito de material baseado em tomar dano no flash branco
        if (dummySpriteRenderer != null)
        {
            // A per-instance copy, so setting its properties leaves the shared material untouched.
            dummyMaterial = Instantiate(dummySpriteRenderer.material);
            dummySpriteRenderer.material = dummyMaterial;
            dummyMaterial.SetColor("_AddedColor", falseBodyHurtColor);
        }
        // checa se o dummy recupera seu estado de algum save antigo
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcDummyState"))
        {
            // int.Parse throws if the saved value is not numeric.
            currentState = (DummyState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDummyState"]);
            if ((int)currentState == 0) // O slot possui o estado 0: Summon Ball
            {
                inactiveNpcObj.SetActive(true);
            }
            else if ((int)currentState > 0) // O slot possui um estado maior que Summon Ball
            {
                // Saved stages above 0 are kept, since ActivateNpc only promotes state 0.
                ActivateNpc();
            }
        }
    }


    public void DummyNormalAttack()
    {
        // isAttacking is cleared only by SetIsAttackingToFalse, so attacks cannot overlap.
        if (!isAttacking)
        {
            NewAttackWithHitbox = true;
            anim.SetTrigger("attack");
            isAttacking = true;

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.dummyAttack,transform.position);
        }
    }

    private void Update()
    {
        if(currentState == DummyState.headOn)
        {
            if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
            {
                // All four conditions must hold: the player has exactly one health point, is
                // within grab range, is grounded, and the grab cooldown has elapsed. The hand is
                // placed under the player at grabGroundHeight.
                if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth == 1 && Vector2.Distance(GameMaster.playerStaticRef.transform.position, thisCollider.bounds.center) <= maxPlayerDistanceToGrab && Time.time >= lastGrabAttemptTime + grabAttemptCooldown && GameMaster.playerStaticRef.IsGrounded)
                {
                    lastGrabAttemptTime = Time.time;

                    // The static modifier is set right before the hand is enabled: 0 for the grab,
                    // 1 for horizontal attacks, 2 for vertical ones.
                    DummyHandScript.handStaticModifier = 0;

                    ActivateObjFromPool(handObj, new Vector2(GameMaster.playerStaticRef.transform.position.x, grabGroundHeight), Quaternion.Euler(0f, 0f, 0f));
                }
            }
            // At one health point, outside demo mode, the dummy stops counterattacking and
            // foreshadowing, leaving only the grab above.
            if (!isAttacking && (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 1 || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo))
            {
                if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
                {
                    // The parent's activeSelf doubles as the on/off flag, so particles and aura
                    // start only when health crosses the threshold, not every frame.
                    if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= playerMinHealthToForeshadow && !foreshadowingParticles[0].transform.parent.gameObject.activeSelf)
                    {
                        foreshadowingParticles[0].transform.parent.gameObject.SetActive(true);

                        if (!soundInstance.isValid())
                        {
                            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(auraSound);
                            RuntimeManager.AttachInstanceToGameObject(soundInstance, dummyPlayerCollider, false);
                        }
                        soundInstance.start();

                    }
                    else if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > playerMinHealthToForeshadow && foreshadowingParticles[0].transform.parent.gameObject.activeSelf)
                    {
                        foreshadowingParticles[0].transform.parent.gameObject.SetActive(false);
                        soundInstance.stop(STOP_MODE.ALLOWFADEOUT);
                    }
                }

                // Counter at zero or below triggers an attack. Otherwise it refills once no hit
                // has landed for dummyAttackCounterDuration seconds: with a total of 45 and 1 s,
                // hits of 20 at 0 s and 0.5 s leave 5, and with no further hit the counter is back
                // at 45 from 1.5 s.
                if (anim != null && dummyAttackCounter <= 0)
                {
                    DummyNormalAttack();
                }
                else if (dummyAttackCounter > 0 && Time.time >= lastHurtTime + dummyAttackCounterDuration)
                {
                    dummyAttackCounter = dummyAttackHurtTotal;
                }
            }
        }
        else if (currentState == DummyState.monster && GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
        {
            // Checa distancia do player altura/x
            if ((dummySpriteRenderer.transform.position.x > GameMaster.CurrentTargetForEnemiesList[0].position.x
                && Vector2.Distance(GameMaster.CurrentTargetForEnemiesList[0].position, dummySpriteRenderer.transform.position) <= maxTargetDistanceToAttackLeft)
                || (dummySpriteRenderer.transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x
                && Vector2.Distance(GameMaster.CurrentTargetForEnemiesList[0].position, dummySpriteRenderer.transform.position) <= maxTargetDistanceToAttackRight))
            {
                // Checa cooldown
                if (Time.time >= lastAttackTime + handAttackStartCooldown)
                {
                    // Two verticals in a row force a horizontal and two horizontals force a
                    // vertical; otherwise Random.Range(0, 2) picks 0 or 1 as a coin flip. Neither
                    // attack can repeat three times.
                    if (consecutiveVerticalAttacks >= 2)
                    {
                        HorizontalAttack();
                    }
                    else if (consecutiveHorizontalAttacks >= 2 || UnityEngine.Random.Range(0, 2) == 1)
                    {
                        VerticalAttack(true);
                    }
                    else
                    {
                        HorizontalAttack();
                    }
                }
            }
        }

        if (isBlinking)
        {
            blinkCurveTime += Time.deltaTime;
            // The curve value is applied as the added-colour fade, clamped to 1 when the blink
            // ends.
            float amountToFade = blinkCurve.Evaluate(blinkCurveTime);
            if (amountToFade >= 1)
            {
                amountToFade = 1;
                isBlinking = false;
            }
            SetBossMaterialAddedColorFadeTo(amountToFade);
        }
        if (realBodyBlinking)
        {
            realBodyBlinkCurveTime += Time.deltaTime;
            float amountToFade = blinkCurve.Evaluate(realBodyBlinkCurveTime);
            if (amountToFade >= 1)
            {
                amountToFade = 1;
                realBodyBlinking = false;
            }
            RealBodyMaterial.SetFloat("_AddedColorFade", amountToFade);
        }


        #region BlueGemUnique
        // Checked on the first frame past the window, so the measured time is slightly over
        // dpsCounterMaxDuration; for example, 150 hits over 3.2 s gives about 46.9 hits per
        // second, which reaches 45. The counter resets whether or not the comment fires.
        if (dpsCounter > 0 && (Time.time - dpsCountStartTime) > dpsCounterMaxDuration)
        {
            if (dpsCounter / (Time.time - dpsCountStartTime) >= dpsCounterForComment)
                KamiDialogueManagerScript.instance.SpecificCommentary("BLUE_UNIQUE_DPS");
            dpsCounter = 0;
        }
        #endregion
    }


    public void HorizontalAttack()
    {
        lastAttackTime = Time.time;

        // The attack is aimed at the target: -1 with a 180 degree turn by default, 1 with no turn
        // when the target is right of the hurtbox centre.
        attackDirection = -1;
        float angle = 180f;
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > thisCollider.bounds.center.x)
        {
            angle = 0f;
            attackDirection = 1;
        }

        consecutiveVerticalAttacks = 0;
        consecutiveHorizontalAttacks++;

        DummyHandScript.handStaticModifier = 1;
        // The random offset is multiplied by the direction, so a positive offset always moves the
        // hand back toward the dummy side. For a target at x 10 with direction 1 and offset 0.1,
        // the hand spawns at x 9.9.
        ActivateObjFromPool(handObj,
            new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x - UnityEngine.Random.Range(horizontalAtkMinAndMaxOffsetX.x, horizontalAtkMinAndMaxOffsetX.y) * attackDirection,
            horizontalAtkGroundHeight),
            Quaternion.Euler(0f, angle, 0f));
    }

    public void VerticalAttack(bool randomizeOffset)
    {
        lastAttackTime = Time.time;

        // The rotation here is the opposite of HorizontalAttack's: 0 when the target is to the
        // left, 180 when it is to the right.
        float angle = 0f;
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > thisCollider.bounds.center.x)
        {
            angle = 180f;
        }

        consecutiveHorizontalAttacks = 0;
        consecutiveVerticalAttacks ++;

        DummyHandScript.handStaticModifier = 2;
        // The hand starts verticalAtkDashDistance above verticalAtkGroundHeight. Without
        // randomizing it lands a fixed 0.1 right of the target.
        if(randomizeOffset)
            ActivateObjFromPool(handObj,
            new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x + UnityEngine.Random.Range(verticalAtkMinAndMaxOffsetX.x, verticalAtkMinAndMaxOffsetX.y),
            verticalAtkGroundHeight + verticalAtkDashDistance),
            Quaternion.Euler(0f, angle, 0f));
        else
            ActivateObjFromPool(handObj,
            new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x + 0.1f,
            verticalAtkGroundHeight + verticalAtkDashDistance),
            Quaternion.Euler(0f, angle, 0f));
    }

    // Função chamada no meio da animação de maos
    public void AttackShakeScreen()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(handAttacksScreenShakeIntensityAndDuration.x, handAttacksScreenShakeIntensityAndDuration.y, 1);
    }

    /// <summary>
    /// Restarts the grab cooldown from now.
    /// </summary>
    public void ResetLastGrabAttemptTime()
    {
        lastGrabAttemptTime = Time.time;
    }


    public void PlayerGrabbed()
    {
        // The monster starts at full health each time. This method does not save the stage; only
        // RealDummyDefeated writes it.
        currentRealDummyHealth = realDummyMaxHealth;
        currentState = DummyState.monster;
        realDummyRevealParticles.SetActive(true);
        realBodyAnim.gameObject.SetActive(true);
        realBodyPlayerCollider.SetActive(true);
        dummyPlayerCollider.SetActive(false);
        anim.SetBool("headless", true);
        dummySpriteRenderer.enabled = false;

        soundInstance.stop(STOP_MODE.ALLOWFADEOUT);
        AudioSingletonScript.Instance.PlayOneShot(revealSound, dummyPlayerCollider.transform.position);
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.minigameMusic, true);
        GameMaster.playerStaticRef.KillPlayerDecoyIfPossible();
    }

    /// <summary>
    /// Shows the sprite that PlayerGrabbed hid and turns the idle particles' parent back on.
    /// </summary>
    public void EnableDummySpriteRenderer()
    {
        dummySpriteRenderer.enabled = true;
        realDummyIdleParticles[0].transform.parent.gameObject.SetActive(true);
    }

    public void DeactivateRealBody()
    {
        realBodyAnim.gameObject.SetActive(false);
    }


    private void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        dummyMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    // Events
    public void SetIsAttackingToFalse()
    {
        // Refilling here means the next counterattack needs the full hurt total again.
        dummyAttackCounter = dummyAttackHurtTotal;
        isAttacking = false;

        // Unique Commentary
        if(!kamiAlreadyCommented && kamiDialogueString != "" && DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
        {
            kamiAlreadyCommented = true;
            FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
        }
    }




    /// <summary>
    /// Each call restarts the real body's blink. For example, with 200 health and 50-damage hits,
    /// the fourth hit reaches 0 and calls RealDummyDefeated.
    /// </summary>
    public void RealDummyTookDamage(float amount)
    {
        realBodyBlinking = true;
        realBodyBlinkCurveTime = 0;

        currentRealDummyHealth -= amount;
        if (currentRealDummyHealth <= 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(deathSound, dummyPlayerCollider.transform.position);
            RealDummyDefeated();
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(revealedHurtSound, dummyPlayerCollider.transform.position);
            realBodyAnim.SetTrigger("hurtTrigger");
        }
            
    }

    public void RealDummyDefeated()
    {
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.hubMusic, true);

        foreach (ParticleSystem ps in foreshadowingParticles)
        {
            ps.Stop();
        }
        foreach (ParticleSystem ps in realDummyIdleParticles)
        {
            ps.Stop();
        }
        // Every hand found in the scene goes back to its pool, so no attack outlives the monster.
        foreach (DummyHandScript handScript in GameObject.FindObjectsOfType<DummyHandScript>())
        {
            handScript.ReturnToPool();
        }
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);


        // Ends the borrowed-time state if it is active and restores the pink gem and HUD.
        if (GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
        {
            GameMaster.playerStaticRef.EndPetalsBorrowedTime();
            FindObjectOfType<PlayerSkillsHudManagerScript>().pinkGemAnimator.gameObject.SetActive(true);
            GameMaster.gameMasterStaticRef.PetalsActivationHudChange(false);
        }

        realBodyPlayerCollider.SetActive(false);
        dummyPlayerCollider.SetActive(true);
        // Shrinks the hurtbox to the headless height, as ActivateNpc does for a loaded headless
        // stage.
        thisCollider.size = new Vector3(thisCollider.bounds.size.x, headlessHurtboxHeight, thisCollider.bounds.size.z);

        realBodyAnim.SetTrigger("deathTrigger"); // Animação de queda do bicho

        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_DUMMY");
        currentState = DummyState.headless;
        // Saves the headless stage before the slot is written below, so a reload goes straight to
        // it.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDummyState"] = ((int)currentState).ToString();

        // Unique Commentary
        Invoke("CallPinkAchievementCommentary", 1f);
        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
    }

    public void CallPinkAchievementCommentary()
    {
        KamiDialogueManagerScript.instance.SpecificCommentary("PINK_UNIQUE_DUMMY");
    }

    public GameObject ActivateObjFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        //(<GameObject> para string) 'ToString' + (Remove) 'UnityEngine.GameObject)'
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (obj != null)
        {
            // A reused object leaves the list so it cannot be handed out twice; a new one is
            // instantiated only when no match exists.
            this.objectPool.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            obj = Instantiate(reference, position, rotation);
        }
        obj.SetActive(true);

        return obj;
    }

    public GameObject SearchPool(string name)
    {
        // Returns the first pooled object whose name contains the text, or null if none does.
        var obj = this.objectPool.Find(x => x.name.Contains(name));
        if (obj != null)
        {
            return obj;
        }
        else
        {
            return null;
        }
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Se não possuir o npcState salvo e possuir MetFirstKamiEver = primeira vez q spawna
        if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcDummyState")
            && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFirstKamiEver"))
        {
            // 'RESPAWNA'
            inactiveNpcObj.SetActive(true);
            // Inicia na esfera
            currentState = DummyState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDummyState"] = ((int)currentState).ToString();
            // The saved summon currency is cleared and the slot saved along with the new stage.
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency"))
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        // Only the summon ball is promoted to headOn; any later stage is kept as it is.
        if ((int)currentState == 0)
        {
            currentState = DummyState.headOn;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDummyState"] = ((int)currentState).ToString();
        }
        thisCollider.enabled = true;
        activeNpcObj.SetActive(true);
        // Unlike OnEnable, only the headless stage sets the headless animation here.
        anim.SetBool("headless", currentState == DummyState.headless);
        if (thisCollider != null && thisCollider.isActiveAndEnabled)
        {
            if (currentState == DummyState.headless) // Altura menor se estiver uma chacota
            {
                thisCollider.size = new Vector3(thisCollider.bounds.size.x, headlessHurtboxHeight, thisCollider.bounds.size.z);
            }
            else
            {
                thisCollider.size = new Vector3(thisCollider.bounds.size.x, headOnHurtboxHeight, thisCollider.bounds.size.z);
            }
        }
    }

}
