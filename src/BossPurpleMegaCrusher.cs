/*
 * Drives one pooled crusher through three phases: a fall, a timed rest on the floor and a rise,
 * after which it returns itself to the boss's pool. OnEnable resets its state and picks overclock
 * or default timings by fight level. Update switches phases by comparing height and time with the
 * boss data, and FixedUpdate turns the phase flags into a vertical velocity. Along the way it
 * drives the shared mechanisms manager, the arena platforms in currentMegaCrusherZone, sounds,
 * camera shake and particles. Its trigger callbacks drop platforms and damage what it touches
 * while falling.
 */
using FMODUnity;
using UnityEngine;

public class BossPurpleMegaCrusher : MonoBehaviour
{
    // -- VARIABLES
    // Serialized
    [SerializeField] private string attackLayer = "Walls";
    [SerializeField] private string backgroundLayer = "Front Background";
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer[] damagingSpriteRenderers;
    [SerializeField] private GameObject hitGroundParticles, breakParticles;

    // Statics
    public static int currentMegaCrusherZone;

    // Non-static
    private float waitStartTime, groundTime, lastPlayerHitTime, platformHeightDistance;
    private Vector2 workVector;
    /// <summary>
    /// Phase flags: falling is (true, false), resting on the floor is (false, false) and rising is
    /// (false, true).
    /// </summary>
    private bool isFalling, isRising;
    private FMOD.Studio.EventInstance currentSoundInstance;

    private void OnEnable()
    {
        // The fall sound is attached to the parent of the first damaging sprite so it follows the
        // crusher. The same field later holds the rise sound and is stopped in ReturnToPool.
        currentSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Fall);
        RuntimeManager.AttachInstanceToGameObject(currentSoundInstance, damagingSpriteRenderers[0].transform.parent.gameObject);
        currentSoundInstance.start();

        // General assignments
        isFalling = true;
        isRising = false;
        hitGroundParticles.SetActive(false);
        breakParticles.SetActive(false);
        for (int i = 0; i < damagingSpriteRenderers.Length; i++)
        {
            damagingSpriteRenderers[i].sortingLayerName = attackLayer;
        }

        // Cancel platform invokes
        for (int i = 0; i < BossPurple.mainBossPurple.purpleArenaPlatformScriptArray.Length; i++)
        {
            BossPurple.mainBossPurple.purpleArenaPlatformScriptArray[i].CancelInvokeIfTargetZone(currentMegaCrusherZone);
        }

        // Select Overclock Or Default
        if (DataSingleton.BossFightLevel >= BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse)
        {
            platformHeightDistance = BossPurple.mainBossPurple.bossPurpleData.megaCrusherHeightFromPlatformsToRiseOverclock;
            groundTime = BossPurple.mainBossPurple.bossPurpleData.megaCrusherDroppedDurationBroken;
        }
        else
        {
            platformHeightDistance = BossPurple.mainBossPurple.bossPurpleData.megaCrusherHeightFromPlatformsToRiseDefault;
            groundTime = BossPurple.mainBossPurple.bossPurpleData.megaCrusherDroppedDuration;
        }
    }

    private void Update()
    {
        // CondiÁıes de Queda
        if (isFalling)
        {
            // Quando acabar de cair
            if (transform.position.y <= BossPurple.mainBossPurple.bossPurpleData.megaCrusherFloorHeight)
            {
                // Default mechanisms assignments
                BossPurple.mainBossPurple.purpleArenaMechanismsManager.SetMechanismsToDefault(DataSingleton.BossFightLevel < BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse);

                // Turn sorting layer to background
                for (int i = 0; i < damagingSpriteRenderers.Length; i++)
                {
                    damagingSpriteRenderers[i].sortingLayerName = backgroundLayer;
                }

                // Activate Anim
                anim.SetBool("broken", DataSingleton.BossFightLevel >= BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse);
                // Sons de impacto
                if (DataSingleton.BossFightLevel >= BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Breaks, damagingSpriteRenderers[0].transform.parent.position);
                }
                else
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Impact_Spacialized, damagingSpriteRenderers[0].transform.parent.position);
                }
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Impact_Stereo, Camera.main.transform.position);
                anim.SetTrigger("trigger");

                // Updates bools and timers
                isFalling = false;
                // Starts the floor timer. For example, landing at 10 s with a groundTime of 2 s
                // begins the rise at 12 s.
                waitStartTime = Time.time;

                // Stop rigidbody
                rb.velocity = Vector2.zero;

                // Screenshake 
                GameMaster.gameMasterStaticRef.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.megaCrusherHitFloorShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.megaCrusherHitFloorShakeDuration);

                // Particles
                hitGroundParticles.SetActive(true);
            }
        }
        // Condi Á„es de subida
        else if (!isRising && Time.time >= waitStartTime + groundTime)
        {
            // Advertisement mechanisms assignments
            BossPurple.mainBossPurple.purpleArenaMechanismsManager.AdjustMechanismsAndChangeSecondary(
                                    (BossPurple.mainBossPurple.CurrentMechanismsDefaultRate + BossPurple.mainBossPurple.bossPurpleData.megaCrusherMechanismsAddedMultiplier),
                                     BossPurple.mainBossPurple.bossPurpleData.megaCrusherMechanismsTimeToChange, true);

            // Updates bool and start rising
            isRising = true;
            anim.SetTrigger("trigger");

            // The fall sound fades out before the rise sound takes its place in the same field, so
            // ReturnToPool only has to stop the newest instance.
            currentSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            currentSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Rise);
            RuntimeManager.AttachInstanceToGameObject(currentSoundInstance, damagingSpriteRenderers[0].transform.parent.gameObject);
            currentSoundInstance.start();

            // Som de dobrar mecanismo
            if (DataSingleton.BossFightLevel < BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleMegaCrusher_Fold, damagingSpriteRenderers[0].transform.parent.position);
            }

        }
        // Condiáıes de quando estiver subindo
        else if (isRising)
        {
            // Para de Á” depois que chega em determinada altura
            if (transform.position.y >= BossPurple.mainBossPurple.bossPurpleData.megaCrusherSpawnHeight)
            {
                // While the boss is in BossPurpleAttack4, automatic drops and the mechanisms are
                // left alone; otherwise both are restored before the crusher leaves.
                if (BossPurple.mainBossPurple.BossPurpleSM.CurrentState != BossPurple.mainBossPurple.BossPurpleAttack4)
                {
                    BossPurple.autoPlatformDropsAreActive = true;
                    // Default mechanisms assignments
                    BossPurple.mainBossPurple.purpleArenaMechanismsManager.SetMechanismsToDefault((DataSingleton.BossFightLevel < BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse));
                }
                ReturnToPool();
            }
            // Condi Á„es de subir plataformas do combate
            else if (BossPurple.mainBossPurple.BossPurpleSM.CurrentState != BossPurple.mainBossPurple.BossPurpleAttack4 && GameMaster.IsFightingBoss)
            {
                for (int i = 0; i < BossPurple.mainBossPurple.purpleArenaPlatformScriptArray.Length; i++)
                {
                    // Only fallen platforms of this zone qualify, and RisePlatform clears
                    // PlatformStartedFalling, so each platform is lifted once per fall. For
                    // example, a platform at y 2 with platformHeightDistance 3 rises once the
                    // crusher passes y 5.
                    if (BossPurple.mainBossPurple.purpleArenaPlatformScriptArray[i].CheckIfZoneIsEqual(currentMegaCrusherZone) && BossPurple.mainBossPurple.purpleArenaPlatformScriptArray[i].PlatformStartedFalling)
                    {
                        // Rises platforms with a certain zone when a certain height is reached
                        if (transform.position.y >= BossPurple.mainBossPurple.purpleArenaPlatformScriptArray[i].transform.position.y + platformHeightDistance)
                        {
                            BossPurple.mainBossPurple.purpleArenaPlatformScriptArray[i].RisePlatform();
                        }
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Varia velocidade de queda
        if (isFalling)
        {
            // Both speeds are used exactly as stored in the boss data, so their signs set the
            // direction of travel.
            workVector.Set(0, BossPurple.mainBossPurple.bossPurpleData.megaCrusherFallSpeed);
        }
        else if (isRising)
        {
            workVector.Set(0, BossPurple.mainBossPurple.bossPurpleData.megaCrusherRiseSpeed);
        }
        else
        {
            workVector = Vector2.zero;
        }
        rb.velocity = workVector;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Dropa plataformas
        if (collision.CompareTag("DropDownGroundTag"))
        {
            collision.GetComponent<PurpleArenaPlatformScript>().InstantDropPlatform();
            GameMaster.gameMasterStaticRef.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.megaCrusherDropPlatformShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.megaCrusherDropPlatformShakeDuration);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Runs on every physics step of overlap. Characters take damage only while the crusher
        // falls, and the player is further limited to one hit per megaCrusherPlayerDamageDelay
        // since lastPlayerHitTime; other characters are hit on every step.
        IDamageable _damageable = collision.GetComponent<IDamageable>();
        bool _hasDamageable = _damageable != null;

        if (_hasDamageable)
        {
            // Dano
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.CompareTag("PlayerTag") || Time.time >= lastPlayerHitTime + BossPurple.mainBossPurple.bossPurpleData.megaCrusherPlayerDamageDelay))
            {
                if (isFalling)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                    _damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.megaCrusherDamageFall, 2, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);
                }
                // The player delay restarts only when the damageable reports HasTakenHit.
                if (collision.CompareTag("PlayerTag") && _damageable.HasTakenHit)
                {
                    lastPlayerHitTime = Time.time;
                }
            }
            else if (isFalling && collision.CompareTag("PurpleDecoyTag"))
            {
                _damageable.TakeHit(999f, 2, HitEffectsScript.HitEffect.None, null);
            }
        }
    }

    public void BreakParticles()
    {
        breakParticles.SetActive(true);
    }

    /// <summary>
    /// Stops whichever sound instance is current at once, checking that it is valid first, then
    /// gives the object back to the boss pool; OnEnable rebuilds all state when the object is
    /// reused.
    /// </summary>
    public void ReturnToPool()
    {
        if (currentSoundInstance.isValid())
        {
            currentSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }
}
