/*
 * Runs a boss fight in which the boss spends its own health to summon minions, buff the minion
 * closest to its target and spawn vine whips; the death sequence starts once that health is zero
 * and every minion and the big beetle are gone. Awake and Start reset shared static state, save
 * the slot, size health from per-level tables and place either the big beetle or the static beetle
 * object. EndIntro then arms the skill timers. Each frame, Update either starts the delayed death
 * or runs BossBattleLogic, and every tenth of a second it sorts minions, the beetle, the player
 * and the decoy onto render layers by their closest platform zone. Vine whips and minions share
 * one attack order list and one global attack cooldown, and spawned objects come from a
 * name-matched pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossGreen : MonoBehaviour, IDamageable
{
    [SerializeField] public BossGreenData bossGreenData;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] private Animator Anim;
    [SerializeField] private Transform auxTransform;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject beetleStaticObj;
    [SerializeField] private GameObject beetleHoverCamera;
    [SerializeField] private GameObject playerCamera;
    [SerializeField] private GameObject bossBuffEffectsObj;

    public bool CanTakeHit { get; set; }

    /// <summary>
    /// Static so minions can change it; it is reset in Awake because static values outlive a scene
    /// reload. The buff only starts while this is zero or less.
    /// </summary>
    public static int numberOfBuffedMinions;
    float lastVineWhipTime;
    /// <summary>
    /// Rerolled for each whip as the level's base cooldown plus or minus base times
    /// vineWhipCooldownMaxRandomMultiplier; for example, a base of 6 and a multiplier of 0.25 give
    /// 4.5 to 7.5 seconds.
    /// </summary>
    float currentVineWhipCooldown;
    float lastExplosionTime;
    float lastMantisSummonTime;
    /// <summary>
    /// Minions currently alive. The death check waits for this to be empty, and buff targeting and
    /// layer sorting scan it.
    /// </summary>
    public List<GreenMinionInterface> activeMinions = new List<GreenMinionInterface>();
    List<GreenMinionType> availableMinionTypes = new List<GreenMinionType>();
    /// <summary>
    /// Filled in Start with 0 up to the level's minion cap minus one. MinionSummonLogic only
    /// triggers a summon while it is non-empty, and no method in this class removes entries.
    /// </summary>
    public List<int> minionUnusedIndexes = new List<int>();
    /// <summary>
    /// Shared attack queue of ids. Only the id at position 0 is allowed to attack next.
    /// </summary>
    List<int> bossGreenMinionAttackPriorities = new List<int>();
    /// <summary>
    /// Working copy of spawnZones. A zone is removed while summon roots occupy it. Each Vector3 is
    /// a platform with x as its left edge, y as its right edge and z as its height.
    /// </summary>
    public List<Vector3> availableZonesForSummon = new List<Vector3>();
    Vector2 workVector;
    /// <summary>
    /// Time of the last buff or summon cast. Both skills wait minionSummonCooldown after it, so
    /// they cannot chain.
    /// </summary>
    float LastBossGreenSkill;
    int AttackOrderFirstIndex = -1;
    public float LastBuffTime { get; set; }
    public float MinionsGlobalAttackTime { get; private set; }
    /// <summary>
    /// Counts every SummonMinion call and is never reset here, so only the earliest calls chain
    /// into extra summons.
    /// </summary>
    int numberOfFirstSummonedMinions;
    GameMaster gameMaster;
    public Player Player { get; private set; }
    bool introEnded;
    public BossGreenBigBeetle bigBeetleRef;
    public bool BigBeetleWasDefeated { get; set; }
    /// <summary>
    /// Each of these three counters holds the summons in a row that did not pick its type; reaching
    /// minionsMaxNotSummonedCount forces that type.
    /// </summary>
    int spiderNotSummonedCount;
    int hornetNotSummonedCount;
    int bombardierNotSummonedCount;
    public List<int> workList = new List<int>();
    bool bossIsDying;
    public bool HasTakenHit { get; set; }
    public enum GreenMinionType
    {
        None,
        Hornet,
        Bombardier,
        Spider,
        Mantis,
        BigBeetle
    }
    float bigBeetleHoverCameraStartTime;
    bool bigBeetleCameraIsActive;
    /// <summary>
    /// True when the previous attempt was against a different kami. It decides whether the big
    /// beetle intro plays.
    /// </summary>
    bool firstConsecutiveFight;
    float zoneCheckCounter;
    bool playerOnUpperPlatforms;

    void Awake()
    {
        KamiDialogueManagerScript.kamiTextOnRightSide = false;

        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.GREEN;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Green;
        // Backdating by 99 seconds makes the mantis and skill cooldowns count as already elapsed
        // when the fight opens, as long as they are shorter than that.
        lastMantisSummonTime = Time.time - 99f;
        LastBossGreenSkill = Time.time - 99f;
        // Static fields keep their values between fights, so these flags are cleared before
        // anything reads them.
        numberOfBuffedMinions = 0;
        introEnded = false;
        BigBeetleWasDefeated = false;
        bossIsDying = false;
        BossGreenBombardier.anyBombardierIsAttacking = false;
        BossGreenMantisScript.staticMantisIsReady = false;
        gameMaster = GameMaster.gameMasterStaticRef;
        Player = FindObjectOfType<Player>();

        // A level of zero or less means none was chosen, so the saved level from the boss data is
        // used. Later code indexes per-level arrays with BossFightLevel - 1, so the level must be
        // 1 or higher.
        if (DataSingleton.BossFightLevel <= 0)
        {
            DataSingleton.BossFightLevel = bossGreenData.bossGreenCurrentLevel;
        }

        GameMaster.IsFightingBoss = true;
        // Runs in Awake, so inputs are blocked before any Start or Update runs.
        FightIntro();
    }

    void Start()
    {
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        // A retry against the same kami skips the big beetle introduction; see GreenIntroLogic and
        // the beetle placement below.
        if (DataSingleton.Instance.CurrentKami == DataSingleton.Instance.LastKamiFightAttempt)
        {
            firstConsecutiveFight = false;
        }
        else
        {
            firstConsecutiveFight = true;
        }

        for (int i = 0; i < bossGreenData.spawnZones.Length; i++)
        {
            availableZonesForSummon.Add(bossGreenData.spawnZones[i]);
        }

        // The slot is saved before combat, so a quit during the fight resumes at this save point.
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();

        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }

        CreatePool();

        float auxHealthMultiplier = 1;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            // The multiplier is picked by how many kami are already defeated; for example, one
            // defeat uses index 1.
            auxHealthMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }

        BossBarScript.BossMaxHealth = bossGreenData.greenHealthPerLv[DataSingleton.BossFightLevel - 1] * auxHealthMultiplier;
        // Adds the full maximum and clamps to [0, max], which fills the bar to max whenever the
        // leftover static HP is zero or more.
        ChangeHealth(BossBarScript.BossMaxHealth);
        GameMaster.BossCanDie = true;

        // With a cap of 3 at this level, the list becomes 0, 1, 2.
        for (int i = 0; i < bossGreenData.maxNumberOfActiveMinionsPerLv[DataSingleton.BossFightLevel - 1]; i++)
        {
            minionUnusedIndexes.Add(i);
        }

        // The big beetle or its static object appears in normal mode, or in hard mode once BLUE is
        // defeated. Otherwise both stay hidden.
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.NormalMode || DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.BLUE))
        {
            if (DataSingleton.BossFightLevel >= bossGreenData.bigBeetleMinLvToUse)
            {
                beetleStaticObj.SetActive(false);

                // On a retry the beetle is placed at its resting spot and told to skip its own
                // intro. On a first attempt it starts at its intro position.
                if (DataSingleton.Instance.CurrentKami == DataSingleton.Instance.LastKamiFightAttempt)
                {
                    bigBeetleRef = ActivateObjectFromPool(bossGreenData.bigBeetleObj, bossGreenData.bigBeetleStartPosAlreadyPlaced, Quaternion.Euler(0f, 0f, 0f)).GetComponent<BossGreenBigBeetle>();
                    bigBeetleRef.EndIntro();
                }
                else
                {
                    bigBeetleRef = ActivateObjectFromPool(bossGreenData.bigBeetleObj, bossGreenData.bigBeetleStartPos, Quaternion.Euler(0f, 0f, 0f)).GetComponent<BossGreenBigBeetle>();
                }
            }
            else
            {
                beetleStaticObj.SetActive(true);
            }
        }
        else
        {
            beetleStaticObj.SetActive(false);
        }
    }

    void Update()
    {
        // Ends the beetle hover shot after bigBeetleHoverCameraDuration. This is the only path to
        // EndIntro when the beetle intro played.
        if (bigBeetleCameraIsActive && Time.time >= bigBeetleHoverCameraStartTime + bossGreenData.bigBeetleHoverCameraDuration)
        {
            bigBeetleCameraIsActive = false;
            EndIntro();
            beetleHoverCamera.SetActive(false);
        }

        if (GameMaster.IsFightingBoss)
        {
            // Death waits for every minion and an undefeated beetle to clear, so while HP is zero
            // but minions remain, neither branch runs and no new skills start. The bossIsDying
            // flag keeps the Invoke from being scheduled twice.
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && !bossIsDying && activeMinions.Count == 0 && (bigBeetleRef == null || BigBeetleWasDefeated))
            {
                LastMinionShake();
                bossIsDying = true;
                PlayerState.borrowedTimeCanBeSkipped = false;
                Invoke(nameof(SetDeathTrigger), bossGreenData.delayForBossDeathAfterLastMinion);
            }
            else if (BossBarScript.BossCurrentHP > 0 && introEnded)
            {
                BossBattleLogic();
            }

            // Layer checks run at most every 0.1 seconds rather than every frame. The counter
            // resets to 0, so any overshoot is dropped.
            zoneCheckCounter += Time.deltaTime;
            if (zoneCheckCounter >= 0.1f)
            {
                zoneCheckCounter = 0;
                for (int i = 0; i < activeMinions.Count; i++)
                {
                    // Zone indexes of 3 and above draw the object on the player or foreground
                    // layer; lower indexes keep it behind.
                    if (ReturnClosestZoneIndexFromTarget(activeMinions[i].GetPosition()) >= 3)
                    {
                        activeMinions[i].SetLayerToPlayer();
                    }
                    else
                    {
                        activeMinions[i].SetLayerToMinions();
                    }
                }

                if (bigBeetleRef != null && bigBeetleRef.currentState != BossGreenBigBeetle.BigBeetleState.Sleep)
                {
                    if (ReturnClosestZoneIndexFromTarget(bigBeetleRef.GetPosition()) >= 3)
                    {
                        bigBeetleRef.SetLayerToPlayer();
                    }
                    else
                    {
                        bigBeetleRef.SetLayerToMinions();
                    }
                }

                // Skipped once BossDeath clears BossCanDie, so the player keeps the last layer set
                // here.
                if (GameMaster.BossCanDie)
                {
                    if (ReturnClosestZoneIndexFromTarget(Player.groundCheck.position) >= 3)
                    {
                        Player.playerSpriteRenderer.sortingLayerName = "Foreground";
                        Player.PlayerAddedSpriteRenderer.sortingLayerName = "Foreground";
                    }
                    else
                    {
                        Player.playerSpriteRenderer.sortingLayerName = "Player";
                        Player.PlayerAddedSpriteRenderer.sortingLayerName = "Player";
                    }

                    if (PlayerPurpleDecoyScript.instance != null)
                    {
                        if (ReturnClosestZoneIndexFromTarget(PlayerPurpleDecoyScript.instance.transform.position) >= 3)
                        {
                            PlayerPurpleDecoyScript.instance.ChangeLayerToForeground();
                        }
                        else
                        {
                            PlayerPurpleDecoyScript.instance.ChangeLayerToPlayer();
                        }
                    }
                }
            }
        }
        else
        {
            // Disables the boss once the fight flag is cleared, which also halts this script's
            // Update and coroutines.
            gameObject.SetActive(false);
        }
    }

    public void SetDeathTrigger()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Frog_Death, transform.position);
        Anim.SetTrigger("death");
    }

    void LastMinionShake()
    {
        // Briefly slows game time and queues a camera shake with intensity and duration taken from
        // the boss data.
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(bossGreenData.lastMinionFreezeIntensity, bossGreenData.lastMinionFreezeDuration);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossGreenData.lastMinionShakeIntensity, bossGreenData.lastMinionShakeDuration, 49);
    }

    void FightIntro()
    {
        GameMaster.GameplayInputsAreActive = false;
        Player.StartPlayerEnterArenaCinematic(-1, 1.7f, true);
    }

    /// <summary>
    /// With a beetle on a retry, or with no beetle at all, the fight starts at once. A first
    /// attempt with a beetle plays the beetle intro, and Update calls EndIntro when the hover
    /// camera times out.
    /// </summary>
    public void GreenIntroLogic()
    {
        if (bigBeetleRef != null)
        {
            if (!firstConsecutiveFight)
            {
                EndIntro();
            }
            else
            {
                BigBeetleIntroduction();
            }
        }
        else
        {
            EndIntro();
        }
    }

    public void BigBeetleIntroduction()
    {
        // Looks the beetle up by type instead of using bigBeetleRef; bigBeetleRef is non-null
        // whenever GreenIntroLogic reaches this call.
        FindObjectOfType<BossGreenBigBeetle>().BigBeetleIntro();
        bigBeetleCameraIsActive = true;
        bigBeetleHoverCameraStartTime = Time.time;
        beetleHoverCamera.SetActive(true);
    }

    public void EndIntro()
    {
        playerCamera.SetActive(true);
        PlayerIntroState.canTransitionAnimation = true;

        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().StartMusic();
        }

        lastVineWhipTime = Time.time;
        currentVineWhipCooldown = bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] + Random.Range(-bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] * bossGreenData.vineWhipCooldownMaxRandomMultiplier, bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] * bossGreenData.vineWhipCooldownMaxRandomMultiplier);

        // Backdates the buff timer so the first buff is ready minionBuffFirstUseDelay after the
        // intro. For example, with a cooldown of 20 and a delay of 5 at time 100, LastBuffTime is
        // 85 and the buff becomes ready at 105.
        LastBuffTime = Time.time - bossGreenData.minionBuffCooldownPerLv[DataSingleton.BossFightLevel - 1] + bossGreenData.minionBuffFirstUseDelay; // Sets minion buff cooldown duration on first skill use

        lastExplosionTime = Time.time;
        introEnded = true;

        // Having the beetle in the fight costs the boss bigBeetleSummonHealthCost once, charged
        // here as the intro ends.
        if (bigBeetleRef != null)
        {
            ChangeHealth(-bossGreenData.bigBeetleSummonHealthCost);
        }
    }

    void BossBattleLogic()
    {
        // The buff needs all of the following: the level unlocked, no minion currently buffed, at
        // least one minion alive, enough health to pay, and both the buff cooldown and the shared
        // skill cooldown elapsed. The health cost itself is charged later, in Buff.
        if (DataSingleton.BossFightLevel >= bossGreenData.minionBuffMinLvToUse && numberOfBuffedMinions <= 0 && activeMinions.Count > 0 && BossBarScript.BossCurrentHP >= bossGreenData.minionBuffEnergyCost && Time.time >= LastBuffTime + bossGreenData.minionBuffCooldownPerLv[DataSingleton.BossFightLevel - 1] && Time.time >= LastBossGreenSkill + bossGreenData.minionSummonCooldown)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Frog_BuffCast, transform.position);
            LastBossGreenSkill = Time.time;
            LastBuffTime = Time.time;
            Anim.SetTrigger("buff");
        }
        // Runs after the buff check. Because the buff just set LastBossGreenSkill and the summon
        // test uses a strict greater-than, a summon cannot start in the same frame as a buff.
        MinionSummonLogic();
        VineWhipLogic();
    }

    public void ActivateBossBuffEffects()
    {
        bossBuffEffectsObj.SetActive(true);
    }

    /// <summary>
    /// Charges the energy cost even when no minion exists to receive the buff.
    /// ReturnClosestMinionToTarget runs twice, once for the null test and once for the call.
    /// </summary>
    void Buff()
    {
        ChangeHealth(-bossGreenData.minionBuffEnergyCost);
        if (ReturnClosestMinionToTarget() != null)
        {
            ReturnClosestMinionToTarget().Buff();
        }
    }

    public void ChangeHealth(float changeValue)
    {
        // Clamps to [0, max]. For example, a current HP of 30 and a change of -50 leaves 0, not
        // -20.
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0f, BossBarScript.BossMaxHealth);

        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
        }
    }

    public void SetHealthTo(float value)
    {
        BossBarScript.BossCurrentHP = Mathf.Clamp(value, 0f, BossBarScript.BossMaxHealth);
        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
        }
    }

    public void StartGlobalMinionAtkCooldown()
    {
        MinionsGlobalAttackTime = Time.time;
    }

    //Minion Summon Logic
    public void SummonMinion()
    {
        // Each call, including each chained recursive call, charges minionSummonHealthCost.
        ChangeHealth(-bossGreenData.minionSummonHealthCost);
        numberOfFirstSummonedMinions++;

        LastBossGreenSkill = Time.time;
        workList.Clear();
        // Zones equal in value to the zone closest to the player are excluded, so minions do not
        // rise on the player's platform. workList holds indexes into availableZonesForSummon.
        Vector3 closestZone = ReturnClosestZoneFromTarget(Player.transform.position);
        for (int i = 0; i < availableZonesForSummon.Count; i++)
        {
            if (availableZonesForSummon[i] != closestZone)
            {
                workList.Add(i);
            }
        }

        int summonZone = workList[Random.Range(0, workList.Count)];

        // Picks a random x inside the platform after trimming summonRootsAddedMarginsOnPlatforms
        // from both edges. The y value is the platform height plus summonRootsAddedHeight.
        workVector.Set(Random.Range(availableZonesForSummon[summonZone].x + bossGreenData.summonRootsAddedMarginsOnPlatforms, availableZonesForSummon[summonZone].y - bossGreenData.summonRootsAddedMarginsOnPlatforms), availableZonesForSummon[summonZone].z + bossGreenData.summonRootsAddedHeight);

        availableMinionTypes.Clear();
        int numWorkInt;
        bool forceSummon = false;
        GreenMinionType prioritySummonMinion = GreenMinionType.None;

        //Mantis
        if (!forceSummon && DataSingleton.BossFightLevel >= bossGreenData.mantisMinLvToUse && Time.time >= lastMantisSummonTime + bossGreenData.mantisSummonCooldown)
        {
            numWorkInt = 0;
            for (int j = 0; j < activeMinions.Count; j++)
            {
                if (activeMinions[j].MinionType == GreenMinionType.Mantis)
                {
                    numWorkInt++;
                }
            }

            if (numWorkInt < bossGreenData.mantisMaxDuplicatesPerLv[DataSingleton.BossFightLevel - 1])
            {
                forceSummon = true;
                prioritySummonMinion = GreenMinionType.Mantis;
            }
        }

        //Bombardier
        if (!forceSummon && DataSingleton.BossFightLevel >= bossGreenData.bombardierMinLvToUse)
        {
            numWorkInt = 0;
            for (int j = 0; j < activeMinions.Count; j++)
            {
                if (activeMinions[j].MinionType == GreenMinionType.Bombardier)
                {
                    numWorkInt++;
                }
            }

            if (numWorkInt < bossGreenData.bombardierMaxDuplicatesPerLv[DataSingleton.BossFightLevel - 1])
            {
                availableMinionTypes.Add(GreenMinionType.Bombardier);
                // For example, with minionsMaxNotSummonedCount at 3, three summons without a
                // bombardier force one on the next call, unless a mantis is forced first.
                if (bombardierNotSummonedCount >= bossGreenData.minionsMaxNotSummonedCount)
                {
                    prioritySummonMinion = GreenMinionType.Bombardier;
                    forceSummon = true;
                }
            }
        }

        //Hornet
        if (!forceSummon && DataSingleton.BossFightLevel >= bossGreenData.hornetMinLvToUse)
        {
            numWorkInt = 0;
            for (int j = 0; j < activeMinions.Count; j++)
            {
                if (activeMinions[j].MinionType == GreenMinionType.Hornet)
                {
                    numWorkInt++;
                }
            }

            if (numWorkInt < bossGreenData.hornetMaxDuplicatesPerLv[DataSingleton.BossFightLevel - 1])
            {
                availableMinionTypes.Add(GreenMinionType.Hornet);

                if (hornetNotSummonedCount >= bossGreenData.minionsMaxNotSummonedCount)
                {
                    prioritySummonMinion = GreenMinionType.Hornet;
                    forceSummon = true;
                }
            }
        }

        //Spider
        if (!forceSummon && DataSingleton.BossFightLevel >= bossGreenData.spiderMinLvToUse)
        {
            numWorkInt = 0;
            for (int j = 0; j < activeMinions.Count; j++)
            {
                if (activeMinions[j].MinionType == GreenMinionType.Spider)
                {
                    numWorkInt++;
                }
            }

            if (numWorkInt < bossGreenData.spiderMaxDuplicatesPerLv[DataSingleton.BossFightLevel - 1])
            {
                availableMinionTypes.Add(GreenMinionType.Spider);
                if (spiderNotSummonedCount >= bossGreenData.minionsMaxNotSummonedCount)
                {
                    prioritySummonMinion = GreenMinionType.Spider;
                    forceSummon = true;
                }
            }
        }

        GreenMinionType chosenMinion = prioritySummonMinion;

        if (!forceSummon)
        {
            // Without a forced type, the minion is chosen uniformly from the types still under
            // their duplicate caps at this level.
            chosenMinion = availableMinionTypes[Random.Range(0, availableMinionTypes.Count)];
        }

        // Updates every minion type summon cooldown
        if (chosenMinion != GreenMinionType.Spider)
        {
            spiderNotSummonedCount++;
        }
        else
        {
            spiderNotSummonedCount = 0;
        }

        if (chosenMinion != GreenMinionType.Hornet)
        {
            hornetNotSummonedCount++;
        }
        else
        {
            hornetNotSummonedCount = 0;
        }

        if (chosenMinion != GreenMinionType.Bombardier)
        {
            bombardierNotSummonedCount++;
        }
        else
        {
            bombardierNotSummonedCount = 0;
        }

        // The roots come out active from the pool at the chosen platform spot. The minion is then
        // placed relative to the roots' position using its type's offset.
        BossGreenSummonRootsScript summonRootsRef = ActivateObjectFromPool(bossGreenData.summonRootsObj, workVector, Quaternion.Euler(0f, 0f, 0f)).GetComponent<BossGreenSummonRootsScript>();

        GameObject minionRef = null;

        if (chosenMinion == GreenMinionType.Hornet)
        {
            workVector.Set(summonRootsRef.transform.position.x + bossGreenData.hornetSummonOffsets.x, summonRootsRef.transform.position.y + bossGreenData.hornetSummonOffsets.y);
            // PlaceObjectFromPool never calls SetActive, so the minion's active state is whatever
            // the pooled or instantiated object already has.
            minionRef = PlaceObjectFromPool(bossGreenData.hornetObj, workVector, Quaternion.Euler(0f, 0f, 0f));
        }
        else if (chosenMinion == GreenMinionType.Bombardier)
        {
            workVector.Set(summonRootsRef.transform.position.x + bossGreenData.bombardiereSummonOffsets.x, summonRootsRef.transform.position.y + bossGreenData.bombardiereSummonOffsets.y);
            minionRef = PlaceObjectFromPool(bossGreenData.bombardierObj, workVector, Quaternion.Euler(0f, 0f, 0f));
        }
        else if (chosenMinion == GreenMinionType.Spider)
        {
            workVector.Set(summonRootsRef.transform.position.x + bossGreenData.spiderSummonOffsets.x, summonRootsRef.transform.position.y + bossGreenData.spiderSummonOffsets.y);
            minionRef = PlaceObjectFromPool(bossGreenData.spiderObj, workVector, Quaternion.Euler(0f, 0f, 0f));
        }
        else if (chosenMinion == GreenMinionType.Mantis)
        {
            lastMantisSummonTime = Time.time;
            workVector.Set(summonRootsRef.transform.position.x + bossGreenData.mantisSummonOffsets.x, summonRootsRef.transform.position.y + bossGreenData.mantisSummonOffsets.y);
            minionRef = PlaceObjectFromPool(bossGreenData.mantisObj, workVector, Quaternion.Euler(0f, 0f, 0f));
        }

        activeMinions.Add(minionRef.GetComponent<GreenMinionInterface>());

        summonRootsRef.minionReference = minionRef;
        // The zone's value is handed to the roots, then the zone is removed, so two summons in
        // progress never share a platform.
        summonRootsRef.summonZoneToRestore = availableZonesForSummon[summonZone];
        availableZonesForSummon.RemoveAt(summonZone);

        // Chains summons until the lifetime count reaches minionsFirstSummonMaxCount. For example,
        // with a max of 2, the first call counts 1 and recurses, the second counts 2 and stops,
        // and every later call only summons one.
        if (numberOfFirstSummonedMinions < bossGreenData.minionsFirstSummonMaxCount)
        {
            SummonMinion();
        }
    }

    void MinionSummonLogic()
    {
        // Only the cast is triggered here; SummonMinion is public and is not called in this
        // method. Setting LastBossGreenSkill right away keeps the trigger from firing again on
        // following frames.
        if (minionUnusedIndexes.Count > 0 && Time.time > LastBossGreenSkill + bossGreenData.minionSummonCooldown)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Frog_Summon, transform.position);
            LastBossGreenSkill = Time.time;
            Anim.SetTrigger("summon");
        }
    }

    void VineWhipLogic()
    {
        // Vine whips wait while any bombardier attacks or while the big beetle is in its attack3
        // state.
        if (BossGreenBombardier.anyBombardierIsAttacking)
        {
            return;
        }

        if (bigBeetleRef != null && bigBeetleRef.currentState == BossGreenBigBeetle.BigBeetleState.attack3)
        {
            return;
        }

        if (DataSingleton.BossFightLevel >= bossGreenData.vineWhipMinLvToUse && Time.time >= lastVineWhipTime + currentVineWhipCooldown)
        {
            // Inserts this method's fixed id at the front of the queue if it is absent, so a
            // waiting whip moves ahead of queued minions. It still has to reach position 0 and
            // wait out the shared global cooldown.
            InsertUniqueIndexToAttackOrderFirst(37);
            if (CheckIfIndexIsNextInAttackOrder(37) && Time.time >= MinionsGlobalAttackTime + bossGreenData.minionsSharedGlobalAttackCooldown)
            {
                // Leaves the queue and starts the global cooldown before spawning, so minions
                // sharing the queue wait their turn after it.
                RemoveUniqueIndexFromAttackOrder(37);
                StartGlobalMinionAtkCooldown();

                currentVineWhipCooldown = bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] + Random.Range(-bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] * bossGreenData.vineWhipCooldownMaxRandomMultiplier, bossGreenData.vineWhipCooldownArray[DataSingleton.BossFightLevel - 1] * bossGreenData.vineWhipCooldownMaxRandomMultiplier);
                lastVineWhipTime = Time.time;
                float predictDistanceWorkFloat = 0f;
                int playerDirection = 0;
                // Only a target tagged PlayerTag gets movement prediction. Any other target is
                // aimed at its current x.
                if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
                {
                    // Speeds within ±0.1 count as standing still, which gives zero lead.
                    if (GameMaster.playerStaticRef.rb.velocity.x > 0.1f)
                    {
                        playerDirection = 1;
                    }
                    else if (GameMaster.playerStaticRef.rb.velocity.x < -0.1f)
                    {
                        playerDirection = -1;
                    }

                    if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.BasicAttackState)
                    {
                        predictDistanceWorkFloat = bossGreenData.vineWhipPredictDistanceBasicAttack * playerDirection;
                    }
                    else
                    {
                        predictDistanceWorkFloat = bossGreenData.vineWhipPredictDistanceDefault * playerDirection;
                    }
                }

                // spiderTargetAddedY raises the aim point before the closest platform is picked.
                workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + predictDistanceWorkFloat, GameMaster.CurrentTargetForEnemiesList[0].position.y + bossGreenData.spiderTargetAddedY);

                int targetZoneIndex = ReturnClosestZoneIndexFromTarget(workVector);
                BossGreenVineScript.vineWhipZone = targetZoneIndex;
                // Clamps the whip inside the target platform, minus vineWhipAddedMarginsPlatform
                // on each side. For example, a platform from 0 to 20 with a margin of 1 and an aim
                // x of 22 gives x = 19.
                workVector.Set(Mathf.Clamp(workVector.x, bossGreenData.spawnZones[targetZoneIndex].x + bossGreenData.vineWhipAddedMarginsPlatform, bossGreenData.spawnZones[targetZoneIndex].y - bossGreenData.vineWhipAddedMarginsPlatform), bossGreenData.spawnZones[targetZoneIndex].z + bossGreenData.vineWhipSpawnAddedHeight);

                ActivateObjectFromPool(bossGreenData.vineWhipObj, workVector, Quaternion.Euler(0f, 0f, 0f));
            }
        }
    }

    /// <summary>
    /// Measures each zone by the distance from the target to the nearest point on its horizontal
    /// segment, with x clamped into [left, right] at height z. Ties keep the earlier zone, and an
    /// empty zone array returns Vector3.zero.
    /// </summary>
    public Vector3 ReturnClosestZoneFromTarget(Vector2 target)
    {
        Vector3 auxVector = Vector3.zero;
        for (int i = 0; i < bossGreenData.spawnZones.Length; i++)
        {
            if (i == 0 || Vector2.Distance(new Vector2(Mathf.Clamp(target.x, auxVector.x, auxVector.y), auxVector.z), target) > Vector2.Distance(new Vector2(Mathf.Clamp(target.x, bossGreenData.spawnZones[i].x, bossGreenData.spawnZones[i].y), bossGreenData.spawnZones[i].z), target))
            {
                auxVector = bossGreenData.spawnZones[i];
            }
        }

        return auxVector;
    }

    /// <summary>
    /// Uses the same measure as the Vector3 overload but returns the index. For example, zone A
    /// (0,10,0) and zone B (5,15,4) with a target at (12,3) give A a distance of about 3.6 and B a
    /// distance of 1, so B's index is returned.
    /// </summary>
    public int ReturnClosestZoneIndexFromTarget(Vector2 target)
    {
        int auxIndex = 0;
        for (int i = 0; i < bossGreenData.spawnZones.Length; i++)
        {
            if (i == 0 || Vector2.Distance(new Vector2(Mathf.Clamp(target.x, bossGreenData.spawnZones[auxIndex].x, bossGreenData.spawnZones[auxIndex].y), bossGreenData.spawnZones[auxIndex].z), target) > Vector2.Distance(new Vector2(Mathf.Clamp(target.x, bossGreenData.spawnZones[i].x, bossGreenData.spawnZones[i].y), bossGreenData.spawnZones[i].z), target))
            {
                auxIndex = i;
            }
        }

        return auxIndex;
    }

    /// <summary>
    /// Only zones whose height lies within maxDistanceY of baseDistanceY may replace the current
    /// best. If no zone qualifies, Vector3.zero is returned.
    /// </summary>
    public Vector3 ReturnClosestZoneFromTarget(Vector2 target, float maxDistanceY, float baseDistanceY)
    {
        Vector3 auxVector = Vector3.zero;
        for (int i = 0; i < bossGreenData.spawnZones.Length; i++)
        {
            if (i == 0 || Vector2.Distance(new Vector2(Mathf.Clamp(target.x, auxVector.x, auxVector.y), auxVector.z), target) > Vector2.Distance(new Vector2(Mathf.Clamp(target.x, bossGreenData.spawnZones[i].x, bossGreenData.spawnZones[i].y), bossGreenData.spawnZones[i].z), target))
            {
                if (Mathf.Abs(baseDistanceY - bossGreenData.spawnZones[i].z) <= maxDistanceY)
                {
                    auxVector = bossGreenData.spawnZones[i];
                }
            }
        }

        return auxVector;
    }

    /// <summary>
    /// Linear scan that keeps the earlier minion on ties. Returns null when no minions are active.
    /// </summary>
    public GreenMinionInterface ReturnClosestMinionToTarget()
    {
        if (activeMinions.Count > 0)
        {
            GreenMinionInterface auxMinion = activeMinions[0];
            if (activeMinions.Count > 1)
            {
                for (int i = 1; i < activeMinions.Count; i++)
                {
                    if (activeMinions[i].ReturnDistanceFromTarget() < auxMinion.ReturnDistanceFromTarget())
                    {
                        auxMinion = activeMinions[i];
                    }
                }
            }

            return auxMinion;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// When the removed id equals AttackOrderFirstIndex and more than two entries exist, the queue
    /// is shuffled before removal, so the next attacker becomes random.
    /// </summary>
    public void RemoveUniqueIndexFromAttackOrder(int index)
    {
        if (bossGreenMinionAttackPriorities.Contains(index))
        {
            if (index == AttackOrderFirstIndex && bossGreenMinionAttackPriorities.Count > 2)
            {
                ShuffleAttackOrder();
            }

            bossGreenMinionAttackPriorities.Remove(index);
        }
    }

    public void ShuffleAttackOrder()
    {
        // Forward Fisher–Yates shuffle. Each slot swaps with a random slot at or after it, which
        // gives a uniform permutation.
        for (int i = 0; i < bossGreenMinionAttackPriorities.Count; i++)
        {
            int rng = Random.Range(i, bossGreenMinionAttackPriorities.Count);
            (bossGreenMinionAttackPriorities[i], bossGreenMinionAttackPriorities[rng]) = (bossGreenMinionAttackPriorities[rng], bossGreenMinionAttackPriorities[i]);
        }
    }

    public bool CheckIfMinionIndexIsInAttackOrder(int index)
    {
        return bossGreenMinionAttackPriorities.Contains(index);
    }

    public void AddUniqueIndexToAttackOrder(int index)
    {
        if (!bossGreenMinionAttackPriorities.Contains(index))
        {
            bossGreenMinionAttackPriorities.Add(index);
        }
    }

    public void InsertUniqueIndexToAttackOrderFirst(int index)
    {
        if (!bossGreenMinionAttackPriorities.Contains(index))
        {
            bossGreenMinionAttackPriorities.Insert(0, index);
        }
    }

    /// <summary>
    /// AttackOrderFirstIndex is set to the last position (Count - 1) whenever its value is not
    /// among the queued ids. The return value depends only on whether the given id is at position
    /// 0, and it is false on an empty queue.
    /// </summary>
    public bool CheckIfIndexIsNextInAttackOrder(int index)
    {
        if (bossGreenMinionAttackPriorities.Count > 0)
        {
            if (!bossGreenMinionAttackPriorities.Contains(AttackOrderFirstIndex))
            {
                AttackOrderFirstIndex = bossGreenMinionAttackPriorities.Count - 1;
            }
            if (bossGreenMinionAttackPriorities[0] == index)
            {
                return true;
            }
        }
        return false;
    }

    #region Pool Methods

    //Pooled Objects System
    public List<GameObject> gameObjectPoolBossGreen;
    public void CreatePool()
    {
        gameObjectPoolBossGreen = new List<GameObject>();
    }

    private GameObject SearchPool(string name)
    {
        // Matches by substring, so a pooled clone named "X(Clone)" matches reference name "X". A
        // name contained in another prefab's name can also match that prefab's instances.
        GameObject auxGameObject = gameObjectPoolBossGreen.Find(x => x.name.Contains(name));
        if (auxGameObject != null)
        {
            return auxGameObject;
        }
        else
        {
            return null;
        }
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // GameObject.ToString() returns "name (UnityEngine.GameObject)". Removing that suffix
        // leaves the plain name for SearchPool.
        GameObject objectToActivate = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (objectToActivate != null)
        {
            // Taking the object out of the list before reuse keeps two callers from receiving the
            // same pooled instance.
            gameObjectPoolBossGreen.Remove(objectToActivate);
            objectToActivate.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            objectToActivate = Instantiate(reference, position, rotation);
        }

        objectToActivate.SetActive(true);

        return objectToActivate;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject objectToActivate = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (objectToActivate != null)
        {
            gameObjectPoolBossGreen.Remove(objectToActivate);
            objectToActivate.transform.SetPositionAndRotation(position, rotation);
            // A reused object is reparented after it is moved, and a new one is created directly
            // under the parent.
            objectToActivate.transform.SetParent(parent);
        }
        else
        {
            objectToActivate = Instantiate(reference, position, rotation, parent);
        }

        objectToActivate.SetActive(true);

        return objectToActivate;
    }

    public GameObject PlaceObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        GameObject objectToActivate = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (objectToActivate != null && !gameObject.activeSelf)
        {
            gameObjectPoolBossGreen.Remove(objectToActivate);
            objectToActivate.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            objectToActivate = Instantiate(reference, position, rotation);
        }

        return objectToActivate;
    }

    /// <summary>
    /// Objects returned here are deactivated, detached from any parent and reset to the origin
    /// before reuse.
    /// </summary>
    public void ReturnObjectToPool(GameObject obj)
    {
        gameObjectPoolBossGreen.Add(obj);
        obj.SetActive(false);
        obj.transform.parent = null;
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        if (obj != null)
        {
            // The delay runs as a coroutine on this object, so it stops if the boss object is
            // deactivated before the time passes.
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }

    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // Skips objects destroyed during the wait. Unlike the immediate overload, the object keeps
        // its parent.
        if (obj != null)
        {
            gameObjectPoolBossGreen.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    #endregion Pool Methods
    public void BossDeath()
    {
        // BossCanDie is cleared first, so later calls do nothing and Update stops the player and
        // decoy layer sorting.
        if (GameMaster.BossCanDie)
        {
            GameMaster.BossCanDie = false;
            Anim.enabled = false;
            CanTakeHit = false;

            // The boss's death colors are written into the static explosion and energy ball fields
            // before TriggerBossDeath is called.
            KamiExplosionScript.deathExplosionActionLinesGradient = bossGreenData.deathExplosionActionLinesColor;
            KamiExplosionScript.deathExplosionBallColoredColor = bossGreenData.deathExplosionBallColoredColor;
            KamiExplosionScript.deathExplosionColoredParticlesGradient = bossGreenData.deathExplosionColoredParticlesGradient;
            KamiExplosionScript.deathExplosionFlamesGradient = bossGreenData.deathExplosionFlamesGradient;
            KamiExplosionScript.deathExplosionRetractingBallColor = bossGreenData.deathExplosionRetractingBallColor;
            KamiExplosionScript.deathExplosionRingColoredColor = bossGreenData.deathExplosionRingColoredColor;

            KamiEnergyBallScript.energyBallFlamesGradient = bossGreenData.energyBallFlamesGradient;
            KamiEnergyBallScript.energyBallOutGlareColor = bossGreenData.energyBallOutGlareColor;
            KamiEnergyBallScript.energyBallPulseColor = bossGreenData.energyBallPulseColor;

            gameMaster.TriggerBossDeath(auxTransform.position);
        }
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
    }
}
