/*
 * Holds the FMOD event references for the game's sounds as one asset, created from the Create menu
 * and filled in through the Inspector. It carries no logic, and the fields are public so code
 * holding the asset can read them directly. The Header attributes only split the Inspector view
 * into groups and change nothing at runtime. Unity stores each value under its field name, so
 * renaming a field clears it in existing assets unless FormerlySerializedAs keeps the old name.
 */
using FMODUnity;
using UnityEngine;

/// <summary>
/// Adds an entry under Data in the Assets &gt; Create menu, and new assets get the file name
/// newFmodEventsData with every event reference empty.
/// </summary>
[CreateAssetMenu(fileName = "newFmodEventsData", menuName = "Data/FmodEventsData")]
public class FmodEventsData : ScriptableObject
{
    /// <summary>
    /// Serialized FmodBossData field, and with no Header before it, it is drawn above all the
    /// labelled groups.
    /// </summary>
    public FmodBossData fmodBossData;

    /// <summary>
    /// A Header draws its label above the field right after it, and the fields that follow stay
    /// under it until the next Header.
    /// </summary>
    [Header("Music Events")]
    public EventReference mainMenuMusic;
    public EventReference hubMusic;
    public EventReference inbetweenMusic;
    public EventReference minigameMusic;
    
    [Header("UI")]
    public EventReference pause;
    public EventReference buttonHoverBlackMenu;
    public EventReference buttonClickBlackMenu;
    public EventReference buttonCancelBlackMenu;
    public EventReference buttonHoverScrollMenu;
    public EventReference buttonClickScrollMenu;
    public EventReference buttonCancelScrollMenu;
    public EventReference saveSlotLoad;
    public EventReference deleteSlot;
    public EventReference slidingDoorClose;
    public EventReference slidingDoorOpen;
    public EventReference skillPaper;
    public EventReference retries_Inbetween;
    public EventReference retries_Down;
    public EventReference minigame_Start;
    
    [Header("Hub")]
    public EventReference kamiEyesLight;
    public EventReference kamiStatueAboveLights;
    public EventReference knotFire;
    public EventReference orangePlatformBreak;
    public EventReference dummyAttack;
    
    [Header("Inbetween")]
    public EventReference inbetweenAmbience;
    
    /// <summary>
    /// Field order only sets the order in the Inspector, so fields can be moved between groups
    /// without losing values while their names stay the same.
    /// </summary>
    [Header("Player")]
    public EventReference kamiBallHit;
    public EventReference kamiBallLoop;
    public EventReference kamiBallLoopLv10;
    public EventReference kamiBallLv10FinalHit;
    public EventReference kamiDeath;
    public EventReference playerClapCharging;
    public EventReference playerClapFinish;
    public EventReference playerStatueWakeUp;
    public EventReference inbetweenFoxStep;
    public EventReference inbetweenExit;
    public EventReference playerDeathDissolve;
    public EventReference resultsGemSurge;
    public EventReference resultsGemBreak;
    public EventReference redExecution;
    public EventReference playerScytheIndicator;
    public EventReference playerJadeSkillCast;
    public EventReference playerJadeSkillHit;
    public EventReference playerDecoy_Cast;
    public EventReference playerDecoy_Obj;
    public EventReference playerDecoy_Hit;
    public EventReference playerChargedSkillsCharging;
    /// <summary>
    /// The base burst and the three colour-named bursts are four separate references, and this
    /// asset has no fallback between them, so each needs its own event.
    /// </summary>
    public EventReference playerChargedSkillsBurst;
    public EventReference playerChargedSkillsBurstCyan;
    public EventReference playerChargedSkillsBurstPurple;
    public EventReference playerChargedSkillsBurstBlue;
    public EventReference playerSpear_Attack;
    public EventReference playerSpear_Hit;
    public EventReference playerSpear_Interrupt;
    public EventReference playerFlash_Attack;
    public EventReference playerFlash_Cooldown;
    public EventReference playerSlam_Start;
    public EventReference playerSlam_Impact_Strong;
    public EventReference playerSlam_Impact_Weak;
    public EventReference playerHyperArmorHurt;
    public EventReference playerPetals_Start;
    public EventReference playerPetals_Loop;
    public EventReference playerPetals_Snapshot;
    public EventReference playerRegeneration_Charge;
    public EventReference playerRegeneration_Burst;
    public EventReference playerRegeneration_Bubble;
    public EventReference playerRegeneration_Ready;
    public EventReference playerCrouch;
    public EventReference playerDeath;
    public EventReference playerIntroPointSword;
    public EventReference playIntroKamiAura;
    public EventReference playerDodgeStart;
    public EventReference playerDodgeMove;
    public EventReference playerStep;
    public EventReference playerJump;
    public EventReference playerWallJump;
    public EventReference playerHeadStomp;
    public EventReference playerLanding;
    public EventReference playerHurt;
    public EventReference playerHurtMore;
    public EventReference playerBasicAttack;
    public EventReference playerBasicAttackHit;
    public EventReference playerNotEnoughEnergy;
    public EventReference playerLedgeGrab;
    public EventReference playerWallSlide;
    public EventReference playerScythe;
    public EventReference playerScytheHit;
    public EventReference playerBowArrow;
    public EventReference playerBowHit;
    public EventReference playerShieldSurge;
    public EventReference playerShieldOut;
    public EventReference playerShieldBlock;
    public EventReference playerShieldParry;
    public EventReference playerShieldCooldownWarning;
    public EventReference playerShieldGuardBreak;

    /// <summary>
    /// The blank line after this Header changes nothing, and its label still goes above
    /// npc_FloatingHead_OpenCape.
    /// </summary>
    [Header("NPCs")] 
    
    public EventReference npc_FloatingHead_OpenCape;
    public EventReference npc_FloatingHead_OnlyOpenCape;
    public EventReference npc_FloatingHead_Surge;
    public EventReference npc_FloatingHead_FinalBossTeleport;
    public EventReference npc_FloatingHead_AbsorbBall;
    public EventReference npc_FloatingHead_RescuePlayer;
    public EventReference npc_FloatingHead_RetriesIncrease;
    public EventReference npc_FloatingHead_RetriesDecrease;
    public EventReference npc_FloatingHead_TakeOff;
    public EventReference npc_FloatingHead_JadeFade;
    public EventReference npc_FloatingHead_BeforeLoseEnding;
}
