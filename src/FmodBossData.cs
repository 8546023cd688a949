/*
 * Holds FMOD Studio event references for the boss fights as one Unity ScriptableObject asset,
 * assigned in the inspector. The class has no methods and keeps no run-time state: it is pure
 * data, and every field is a public FMODUnity EventReference or EventReference array that Unity
 * serializes into the asset. Header attributes group the fields by boss in the inspector, and the
 * plain comments split the long Taira section into sub-groups. Any playback happens elsewhere, by
 * reading fields from a reference to the asset. Nothing here checks that a field is assigned or
 * sets an order of use.
 */
using UnityEngine;
using FMODUnity;

/// <summary>
/// CreateAssetMenu adds an entry under the Create menu at Data/FmodBossData in the Unity editor.
/// Each use makes a new asset with the default file name newFmodBossData. Nothing limits how many
/// such assets exist, so each object that reads this data must be pointed at the intended asset.
/// </summary>
[CreateAssetMenu(fileName = "newFmodBossData", menuName = "Data/FmodBossData")]
public class FmodBossData : ScriptableObject
{
    /// <summary>
    /// Header only draws a label in the inspector and has no effect on serialization, so moving
    /// fields between headers or reordering them keeps their assigned values.
    /// </summary>
    [Header("Kami Dialogue")]
    public EventReference[] kami_dialogue_array;
    /// <summary>
    /// The length and order of each array are set only in the inspector, and an array may be empty.
    /// Nothing here ties this array's length to kami_dialogue_array or kami_music_array, so a
    /// shared index can be in range for one and out of range for another.
    /// </summary>
    public EventReference[] kami_inbetween_dialogue_array;

    /// <summary>
    /// Music references are not all under this header: the Pink Kami section has its own intro and
    /// rage music fields.
    /// </summary>
    [Header("Kami Music")]
    public EventReference[] kami_music_array;
    /// <summary>
    /// The two Taira music references are single fields, separate from kami_music_array, so they
    /// are reached by name and never by an index into that array.
    /// </summary>
    public EventReference taira_music_1;
    public EventReference taira_music_2;

    /// <summary>
    /// The Taira section's plain comments mark sub-groups that reuse the colour names of the Kami
    /// headers below. Those fields are separate from the Kami fields, so assigning one leaves the
    /// other unassigned.
    /// </summary>
    [Header("Taira")]
    public EventReference taira_introShakeSound;
    public EventReference taira_introEyeGlowSound;
    public EventReference taira_beforeSecondPhaseSound;
    public EventReference taira_secondPhaseIntroSound;
    public EventReference taira_deathSound;
    public EventReference taira_castSound;
    public EventReference taira_smashStartSound;
    public EventReference taira_smashAttackSound;
    public EventReference taira_sweepStartSound;
    public EventReference taira_sweepAttackSound;
    /// <summary>
    /// Where the referenced FMOD event loops, it keeps sounding until whoever started it stops that
    /// instance. This class holds only the reference, never an instance.
    /// </summary>
    public EventReference taira_knivesLoopSound;
    public EventReference taira_knivesActivationSound;
    public EventReference taira_knivesSurgeSound;
    public EventReference taira_knivesShootSound;
    public EventReference taira_knivesHitWaterSound;
    // pink
    public EventReference taira_pink_cast;
    public EventReference taira_pink_bulletImpact;
    public EventReference taira_pink_shuriken_cast;
    public EventReference taira_pink_shuriken_throw;
    public EventReference taira_pink_shuriken_impact;
    public EventReference taira_pink_shuriken_recall;
    public EventReference taira_pink_death;
    public EventReference taira_pink_deathPulse;
    // red
    public EventReference taira_red_phantomMove;
    public EventReference taira_red_scythe_cast;
    public EventReference taira_red_scythe_loopMoving;
    public EventReference taira_red_scythe_catch;
    public EventReference taira_red_scythe_push;
    public EventReference taira_red_scythe_loopStopped;
    public EventReference taira_red_rain;
    // cyan
    public EventReference taira_cyan_arrow_cast;
    public EventReference taira_cyan_arrow_impact;
    public EventReference taira_cyan_smashTrap;
    public EventReference taira_cyan_sweepWinds;
    public EventReference taira_cyan_doveAttack;
    // orange
    public EventReference taira_orange_shieldIn;
    public EventReference taira_orange_shieldOut;
    public EventReference taira_orange_shieldHit;
    public EventReference taira_orange_rockImpact;
    public EventReference taira_orange_meteor_cast;
    public EventReference taira_orange_meteor_impact;
    /// <summary>
    /// Another looping candidate: if the event loops, its instance runs until it is stopped
    /// explicitly.
    /// </summary>
    public EventReference taira_orange_meteor_loop;
    // purple
    public EventReference taira_purple_bomb_bounce;
    public EventReference taira_purple_bomb_throw;
    public EventReference taira_purple_bomb_explode;
    public EventReference taira_purple_barrel_roll;
    public EventReference taira_purple_barrel_explode;
    public EventReference taira_purple_decoy_surge;
    public EventReference taira_purple_decoy_attack;
    public EventReference taira_purple_decoy_destroy;
    // jade
    public EventReference taira_jade_pillar;
    /// <summary>
    /// The numbered surge and woosh variants are separate fields, not an array, so code cannot loop
    /// over them by index. Adding a fourth variant needs a new field, and any code choosing among
    /// them must name it.
    /// </summary>
    public EventReference taira_jade_orb_surge_1;
    public EventReference taira_jade_orb_surge_2;
    public EventReference taira_jade_orb_surge_3;
    public EventReference taira_jade_orb_woosh_1;
    public EventReference taira_jade_orb_woosh_2;
    public EventReference taira_jade_orb_woosh_3;
    public EventReference taira_jade_orb_ascend;
    public EventReference taira_jade_projectile_antecipation;
    public EventReference taira_jade_projectile_attack;
    public EventReference taira_jade_projectile_impact;
    public EventReference taira_jade_comet_impact;
    // blue
    public EventReference taira_blue_cut_horizontal;
    public EventReference taira_blue_cut_vertical;
    public EventReference taira_blue_handMove_single;
    public EventReference taira_blue_handMove_dual;
    public EventReference taira_blue_vortex;
    // yellow
    public EventReference taira_yellow_mandala;
    public EventReference taira_yellow_jewel;
    public EventReference taira_yellow_sword_attack;
    public EventReference taira_yellow_sword_impact;
    public EventReference taira_yellow_laser;
    // brown
    public EventReference taira_brown_sweep;
    public EventReference taira_brown_smash;
    public EventReference taira_brown_monolith_antecipation;
    public EventReference taira_brown_monolith_rubble;
    public EventReference taira_brown_startDust;
    public EventReference taira_brown_rageSmash;
    // green
    public EventReference taira_green_vine;
    public EventReference taira_green_zombie_surge;
    public EventReference taira_green_zombie_hurt;
    public EventReference taira_green_zombie_attack;
    public EventReference taira_green_zombie_explode;
    /// <summary>
    /// If this event loops, its instance plays until stopped, because only the reference is stored
    /// here.
    /// </summary>
    public EventReference taira_green_projectile_loop;
    public EventReference taira_green_projectile_explode;

    /// <summary>
    /// Each Kami header starts a new inspector group. Field names in these groups follow no single
    /// scheme, so code must use each name exactly as declared.
    /// </summary>
    [Header("Red Kami")]
    public EventReference red_Ambience_Rain;
    public EventReference redMark;
    public EventReference redMovement;
    public EventReference redSlash_Start;
    public EventReference redSlash_Swing;
    public EventReference redDash_Start;
    public EventReference redDash_Swing;
    public EventReference redScytheThrow_Start;
    public EventReference redScytheThrow_Impact;
    /// <summary>
    /// Where the scythe loop event repeats, it needs an explicit stop, because no instance is kept
    /// here.
    /// </summary>
    public EventReference red_ScytheThrow_Loop;
    public EventReference red_ScytheThrow_CallBack;
    public EventReference red_ScytheThrow_SpinAttack;
    public EventReference red_ScytheThrow_Recreate;
    public EventReference redDeathJump_Start;
    public EventReference redDeathJump_Jump;
    public EventReference redRotations_Start;
    public EventReference redRotations_Swing;
    public EventReference redRotations_Glow;
    public EventReference redPhantomStep;
    public EventReference redSecondSlash;
    public EventReference red_Shadow_In;
    public EventReference red_Shadow_Out;
    public EventReference red_Clone_Summon;
    public EventReference red_PhantomHurt;
    public EventReference red_PhantomClone;
    public EventReference red_PhantomPush_Start;
    public EventReference red_PhantomPush_Push;
    public EventReference red_LostSouls_Ascend;
    public EventReference red_LostSouls_Dissipate;
    public EventReference red_LostSouls_Surge;
    public EventReference red_LostSouls_Pose;

    /// <summary>
    /// As in every section, an unassigned field here stays at its default value, and this class
    /// gives no warning about it.
    /// </summary>
    [Header("Cyan Kami")]
    public EventReference cyanBasicArrow;
    public EventReference cyanBasicArrowExplosion;
    public EventReference cyanBasicArrowLoop;
    public EventReference cyanJump;
    public EventReference cyanAppear;
    public EventReference cyanDisappear;
    public EventReference cyanCentralShots_Disappear;
    public EventReference cyanWindPush_Antecipation;
    public EventReference cyanWindPush;
    public EventReference cyanBowDraw;
    public EventReference cyanDove_Fly;
    public EventReference cyanDove_Bury;
    public EventReference cyanDove_Attack;
    public EventReference cyanWarBanner_Surge;
    public EventReference cyanWarBanner_HitGround;
    public EventReference cyanWarBanner_Aftershock;
    public EventReference cyanMark;
    public EventReference cyanMarkExploding;
    public EventReference cyan_Greeting_Start;
    public EventReference cyan_Greeting_Finish;
    public EventReference cyan_Greeting_Vocalization;
    public EventReference cyan_Kanji_Prepare;
    /// <summary>
    /// The four Kanji fields are numbered separate fields rather than an array, so their count is
    /// fixed by the declarations.
    /// </summary>
    public EventReference cyan_Kanji_1;
    public EventReference cyan_Kanji_2;
    public EventReference cyan_Kanji_3;
    public EventReference cyan_Kanji_4;
    public EventReference cyan_Kanji_Finish;
    public EventReference cyan_SharpFeathers_Shoot;
    public EventReference cyan_SharpFeathers_Accelerate;
    public EventReference cyan_SharpFeathers_Impact;
    public EventReference cyan_StrongWinds_Summon;
    public EventReference cyan_StrongWinds_Winds;

    /// <summary>
    /// This is one of the longest sections. Its fields are independent of the Taira orange
    /// sub-group above.
    /// </summary>
    [Header("Orange Kami")]
    public EventReference orangeStep;
    public EventReference orangeWaterSplash;
    public EventReference orangeShieldBash_Start;
    public EventReference orangeShieldBase_Bash;
    public EventReference orangeShockwave_Start;
    public EventReference orangeShockwave_Stomp;
    public EventReference orangeShieldPress_Start;
    public EventReference orangeShieldPress_Fall;
    public EventReference orangeShieldPress_Impact;
    public EventReference orangeShieldPress_ShieldKick;
    public EventReference orangeWhiskers_Start;
    public EventReference orangeWhiskers_Attack;
    public EventReference orangePlayerDodgeCancel;
    public EventReference orangeCollapse_Start;
    public EventReference orangeCollapse_Clap;
    public EventReference orangeShieldFade;
    public EventReference orangeShieldSurge;
    public EventReference orangeUpAttack_Start;
    public EventReference orangeUpAttack_Bash;
    public EventReference orangeFrenzy_Scream;
    public EventReference orangeGuardBreakExplosion;
    public EventReference orangeGuardBreakPain;
    public EventReference orangeCollapseRockExplosion;
    public EventReference orangeMeteor_Start;
    public EventReference orangeMeteor_Throw;
    public EventReference orangeMeteor_Pull;
    public EventReference orangeMeteorExplosion;
    public EventReference orange_Lick;
    public EventReference orange_Salt_Throw;
    public EventReference orange_Salt_Split;
    public EventReference orange_Salt_Hit;
    public EventReference orange_Salt_MarkStack;
    public EventReference orange_Salt_DevourMark;
    public EventReference orange_Devour_Start;
    public EventReference orange_Devour_Finish;
    public EventReference orange_Devour_Chew;
    public EventReference orange_PassiveCollapse;
    public EventReference orange_Parry_Prepare;
    public EventReference orange_Parry_Parry;
    public EventReference orange_Rush_Start;
    /// <summary>
    /// A loop reference whose instance, if the event repeats, lasts until stopped.
    /// </summary>
    public EventReference orange_Rush_Loop;

    /// <summary>
    /// Arena-related fields sit in the same asset as the attack sounds, so one asset carries every
    /// reference for this fight.
    /// </summary>
    [Header("Purple Kami")]
    public EventReference purpleArenaPlatform_Drop;
    public EventReference purpleArenaPlatform_Rise;
    public EventReference purpleArenaSpring;
    public EventReference purpleLanding;
    public EventReference purpleJump_Start;
    /// <summary>
    /// The jump start and loop are two references, so a caller can start the loop separately from
    /// the start sound.
    /// </summary>
    public EventReference purpleJump_Loop;
    public EventReference purpleSpawnDecoy_Start;
    public EventReference purpleDungThrow_Start;
    public EventReference purpleDungThrow_Throw;
    public EventReference purpleDungObj_Explode;
    public EventReference purpleArenaTrap_Start;
    public EventReference purpleArenaTrapStakes_Antecipation;
    public EventReference purpleArenaTrapStakes_Rise;
    public EventReference purpleArenaTrapStakes_Retract;
    public EventReference purpleBombs_Start;
    public EventReference purpleBombs_Throw;
    public EventReference purpleBombObj_Antecipation;
    public EventReference purpleBombObj_Explode;
    public EventReference purpleAcrobatics_Start;
    public EventReference purpleAcrobatics_HitGround;
    public EventReference purpleAcrobatics_SpinAttack;
    public EventReference purpleDecoyDeath;
    public EventReference purpleDecoySpawnAttack;
    public EventReference purpleDecoyDungThrow_Start;
    public EventReference purpleDecoyDungThrow_Throw;
    public EventReference purpleBambooStrike_Start;
    public EventReference purpleBambooStrike_Swing;
    public EventReference purpleBarrelTransform_Start;
    public EventReference purpleBarrelObj_HitGround;
    public EventReference purpleBarrelObj_Explode;
    public EventReference purpleYell_Intro;
    public EventReference purpleYell_MegaCrusher;
    public EventReference purpleMegaCrusher_Fall;
    public EventReference purpleMegaCrusher_Breaks;
    public EventReference purpleMegaCrusher_Rise;
    /// <summary>
    /// These two impact fields are independent references. Nothing here chooses between them, so
    /// the choice rests with the code that plays them.
    /// </summary>
    public EventReference purpleMegaCrusher_Impact_Spacialized;
    public EventReference purpleMegaCrusher_Impact_Stereo;
    public EventReference purpleMegaCrusher_Fold;
    public EventReference purpleJetPistol_Start;
    public EventReference purpleJetPistol_Punch;
    public EventReference purpleElephantGun_Start;
    public EventReference purpleElephantGun_Punch;
    public EventReference purpleElephantGun_WallImpact;
    public EventReference purpleArenaTrapStakes_Level10Loop;

    /// <summary>
    /// An asset can leave any section empty. A fight that never reads this section works with it
    /// unassigned.
    /// </summary>
    [Header("Jade Kami")]
    public EventReference jadeTeleport_Start;
    public EventReference jadeTeleport_Teleport;
    public EventReference jadeVengefulFlame_Start;
    public EventReference jadeVengefulFlame_Throw;
    public EventReference jadeHellsFountain_Start;
    public EventReference jadeHellsFountain_Throw;
    public EventReference jadeHellsFountainObj_Explode;
    public EventReference jadeFireFromAbove_Start;
    public EventReference jadeFireFromAbove_Jump;
    public EventReference jadeFireFromAbove_Throw;
    public EventReference jadeComet_Start;
    public EventReference jadeComet_Jump;
    public EventReference jadeCometObj_Surge;
    public EventReference jadeCometObj_Explode;
    public EventReference jadeHallucinate_Start;
    public EventReference jadeHallucinate_Scream;
    public EventReference jadeScorchingDash_Start;
    public EventReference jadeScorchingDash_Dash;
    public EventReference jadePillar_Antecipation;
    public EventReference jadePillar_Start;
    public EventReference jadePillar_SummonPillar1;
    public EventReference jadePillar_SummonPillar2;
    public EventReference jade_Blackout_Open;
    public EventReference jade_Blackout_Close;
    public EventReference jade_Blackout_Cast;
    public EventReference jade_Blackout_Snapshot;
    public EventReference jade_FourthPhase;

    /// <summary>
    /// Fields here are single references with no arrays, so each sound has exactly one assigned
    /// event per asset.
    /// </summary>
    [Header("Blue Kami")]
    public EventReference blueBackstep_Start;
    public EventReference blueBackstep_Finish;
    public EventReference blueSuperdash;
    public EventReference blueDive;
    public EventReference blueHighCut;
    public EventReference blueLowCut;
    public EventReference bluePostureBreak;
    public EventReference blueRun;
    public EventReference blueSpearThrust;
    public EventReference blueSpearTornado;
    public EventReference blueSwordDraw;
    public EventReference blueSwordOut;
    public EventReference blueSpearThrustStronger;
    public EventReference blueWindDraft;
    public EventReference bluePhantomCutsMark;
    public EventReference bluePhantomCutsFinish;
    public EventReference bluePhantomCutsPreFinish;
    public EventReference blueLoyalArmy_Jump;
    public EventReference blueLoyalArmy_Land;
    public EventReference blueLoyalArmy_Break;

    /// <summary>
    /// Idle and attack fields for the same object are separate references, so each needs its own
    /// assignment.
    /// </summary>
    [Header("Yellow Kami")]
    public EventReference yellowHomingShot_Start;
    public EventReference yellowHomingShot_Projectile;
    public EventReference yellowFlash;
    public EventReference yellowMirror_Fly;
    public EventReference yellowMirror_Impact;
    public EventReference yellowLaser_HitGround;
    public EventReference yellowLaser_Single;
    public EventReference yellowLaser_Multiple;
    public EventReference yellowSword_Slash;
    public EventReference yellowSword_Thrust;
    public EventReference yellowSword_ThrustRemove;
    public EventReference yellowSword_ThrustImpact;
    public EventReference yellowSword_Hurt;
    public EventReference yellowSwordFlurry_Swing;
    public EventReference yellowSwordFlurry_Cut;
    /// <summary>
    /// If this idle event loops, its instance runs until it is stopped, since only the reference
    /// lives here.
    /// </summary>
    public EventReference yellowJewels_Idle;
    public EventReference yellowJewels_Impact;
    public EventReference yellowJewels_Attack;
    public EventReference yellowJewels_Accelerate;
    public EventReference yellowRelics_Select;
    public EventReference yellowRelics_StartFight;
    public EventReference yellowVocalizations;
    public EventReference yellowMandalaFrenzy_Start;
    public EventReference yellowMandalaFrenzy_Finish;
    public EventReference yellowMandalaBomb;

    /// <summary>
    /// The music fields in this section are plain EventReference values like the sound effects.
    /// Nothing here marks them as music.
    /// </summary>
    [Header("Pink Kami")]
    public EventReference pink_introMusic;
    public EventReference pink_rageMusic;
    public EventReference pink_fakeDeath;
    public EventReference pink_teleportIn;
    public EventReference pink_TeleportOut;
    public EventReference pink_WalkingCat_Peek;
    public EventReference pink_WalkingCat_Explosion;
    public EventReference pink_TailWhip;
    public EventReference pink_Stomp;
    public EventReference pink_Rasengan;
    public EventReference pink_DoubleShuriken;
    public EventReference pink_Shuriken_Loop;
    public EventReference pink_Shuriken_Group;
    public EventReference pink_GenericBulletCast;
    public EventReference pink_BasicBullet_Explosion;
    public EventReference pink_GiantBullet_Cast;
    public EventReference pink_GiantBullet_Explosion;
    public EventReference pink_Rasengan_Buffed;
    public EventReference pink_Bullet_RasenganExplosion;
    public EventReference pink_Stomp_Buffed;
    public EventReference pink_TailWhip_Buffed;
    public EventReference pink_Bullet_TailWhipBuffed;
    public EventReference pink_Tiger;
    public EventReference pink_Stomp_Rage_Start;
    public EventReference pink_Stomp_Rage_Reposition;
    public EventReference pink_Stomp_Rage_Fall;
    public EventReference pink_Stomp_Rage_Explosion;

    /// <summary>
    /// Paired dust and surge fields are separate references and may be assigned independently.
    /// </summary>
    [Header("Brown Kami")]
    public EventReference brown_BigBuild_Release;
    public EventReference brown_Monolith_Dust;
    public EventReference brown_Monolith_Surge;
    public EventReference brown_Monolith_Destroy;
    public EventReference brown_Monolith_Rubble;
    public EventReference brown_SmallBuild;
    public EventReference brown_SmallRock_Surge;
    public EventReference brown_SmallRock_Push;
    public EventReference brown_SmallRock_Destroy;
    public EventReference brown_FloorRocks_Dust;
    public EventReference brown_FloorRocks_Surge;
    public EventReference brown_Slam_Jump;
    public EventReference brown_Slam_Land;
    public EventReference brown_SuperSlam_Start;
    public EventReference brown_SuperSlam_Finish;
    public EventReference brown_Laugh;
    public EventReference brown_Kick;
    public EventReference brown_Run;
    public EventReference brown_CrushingClaw;
    public EventReference brown_PillarWave_Dust;
    public EventReference brown_PillarWave_Surge;
    public EventReference brown_DustCloud;
    public EventReference brown_RageBurst;
    public EventReference brown_Dive_Enter;
    /// <summary>
    /// The dive loop, if its event repeats, plays until its instance is stopped.
    /// </summary>
    public EventReference brown_Dive_Loop;
    public EventReference brown_Dive_Warning;
    public EventReference brown_Dive_Exit;

    /// <summary>
    /// This is the last section. Fields added after it appear under this header in the inspector.
    /// </summary>
    [Header("Green Kami")]
    public EventReference green_Minion_Death;
    public EventReference green_Minion_Cocoon;
    public EventReference green_Hornet_Fly;
    public EventReference green_Hornet_Attack;
    public EventReference green_Spider_Walk;
    public EventReference green_Spider_Attack;
    public EventReference green_Spider_Jump;
    public EventReference green_Spider_Land;
    public EventReference green_Bombardier_Antecipation;
    public EventReference green_Bombardier_Projectile_Cast;
    public EventReference green_Bombardier_Projectile_Explode;
    public EventReference green_VineWhip;
    public EventReference green_Mantis_Spawn;
    public EventReference green_Mantis_Step_Passive;
    public EventReference green_Mantis_Step_Active;
    public EventReference green_Mantis_Jump_Passive;
    public EventReference green_Mantis_Jump_Active;
    public EventReference green_Mantis_Land;
    public EventReference green_Mantis_Activate;
    public EventReference green_Mantis_Attack;
    public EventReference green_Beetle_Step_Light;
    public EventReference green_Beetle_Step_Heavy;
    public EventReference green_Beetle_Jump;
    public EventReference green_Beetle_Land;
    public EventReference green_Beetle_Slash;
    public EventReference green_Beetle_ProjectileAntecipation;
    public EventReference green_Beetle_Projectile_Explode;
    public EventReference green_Beetle_Intro;
    public EventReference green_Beetle_Death;
    public EventReference green_Frog_BuffCast;
    public EventReference green_Buff_Burst;
    /// <summary>
    /// A buff loop reference. If the event repeats, its instance lasts until stopped by whoever
    /// created it.
    /// </summary>
    public EventReference green_Buff_Loop;
    public EventReference green_Frog_Death;
    public EventReference green_Frog_Summon;
}
