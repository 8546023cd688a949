/*
 * Runs relic selection before the yellow boss fight and starts the fight. Each ChooseRelic call
 * records a relic and, once the count reaches the current level's requirement, lowers the unchosen
 * relics, fades the chosen ones, unlocks boss attacks from the chosen list, starts the fight,
 * hides the banners and pushes the player outward. Start places the player on the arena side
 * stored in DataSingleton, and Update ends the push once the player is far enough from x = 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class YellowFightManagerScript : MonoBehaviour
{
    #region Variables
    //Relics banners
    [SerializeField] float relicBannersHidePositionY = 10;
    [SerializeField] float relicBannersHideTweenDuration = 4;
    [SerializeField] Animator[] blandBannersAnimation1;
    [SerializeField] Animator[] blandBannersAnimation2;
    [SerializeField] GameObject[] relicBanners;
    /// <summary>
    /// Relics in the order they were chosen; this order decides which attacks unlock first.
    /// </summary>
    public List<Relics> chosenRelicList = new List<Relics>();

    //Knockback player on fight Start
    [SerializeField] Player player;
    [SerializeField] Vector2 playerStartPositionLeft;
    [SerializeField] Vector2 playerStartPositionRight;
    [SerializeField] float relicsChosenPushSpeed = 10f;
    [SerializeField] float relicsChosenPushDuration = 0.7f;
    [SerializeField] float playerMinPushPositionX = 6f;
    [SerializeField] GameObject fightStartPushParticles;

    //lights fade
    [SerializeField] float lightsFadeDelay = 2;

    //data
    [SerializeField] public BossYellow bossYellow;

    //relics number requirement
    [SerializeField] private int[] numberOfRelicsPerLevel;

    [SerializeField] private YellowRelicChooseScript[] relicChooseScripts;
    public int NumberOfChosenRelics { get; set; }
    public bool ChosenMirror { get; set; }
    public bool ChosenJewels { get; set; }
    public bool ChosenSword { get; set; }
    public enum Relics
    {
        Mirror,
        Sword,
        Jewels
    }
    private bool playerIsBeingPushed;
    #endregion

    #region Project Methods
    public void ChooseRelic(Relics relic)
    {
        NumberOfChosenRelics++;

        if (relic == Relics.Jewels)
        {
            ChosenJewels = true;
        }
        else if (relic == Relics.Sword)
        {
            ChosenSword = true;
        }
        else if (relic == Relics.Mirror)
        {
            ChosenMirror = true;
        }
        
        chosenRelicList.Add(relic);

        // The requirement is indexed by BossFightLevel - 1, so level 1 reads element 0 and the
        // array needs an entry for every level.
        if (NumberOfChosenRelics >= numberOfRelicsPerLevel[DataSingleton.BossFightLevel - 1])
        {
            bossYellow.gameMaster.QueueShakeCamera(0.3f, 0.7f, 10);
            if (!ChosenMirror)
            {
                // Element 0 is treated as the mirror, element 1 as the sword and element 2 as the
                // jewels.
                relicChooseScripts[0].LowerRelic();
            }
            else
            {
                relicChooseScripts[0].InvokeLightIsRegressing(lightsFadeDelay);
            }
            if (!ChosenSword)
            {
                relicChooseScripts[1].LowerRelic();
            }
            else
            {
                relicChooseScripts[1].InvokeLightIsRegressing(lightsFadeDelay);
            }
            if (!ChosenJewels)
            {
                relicChooseScripts[2].LowerRelic();
            }
            else
            {
                relicChooseScripts[2].InvokeLightIsRegressing(lightsFadeDelay);
            }

            int index =0;
            Relics relicType = chosenRelicList[index];
            // Each relic unlocks up to three attacks, counting attackValue down from 3, before the
            // loop moves to the next chosen relic.
            int attackValue = 3;
            // The loop runs once per boss level, so the level sets how many attacks unlock; level
            // 4 with chosen Sword then Mirror unlocks Slash, Thrust, Flurry, then Reflect.
            for (int i = 0; i < DataSingleton.BossFightLevel; i++)
            {
                if (relicType == Relics.Mirror)
                {
                    if (attackValue == 3)
                    {
                        bossYellow.UnlockedMirrorReflect = true;
                    }
                    else if (attackValue == 2)
                    {
                        bossYellow.UnlockedMirrorLaser = true;
                    }
                    else
                    {
                        bossYellow.UnlockedMirrorRadiate = true;
                    }
                }
                else if (relicType == Relics.Sword)
                {
                    if (attackValue == 3)
                    {
                        bossYellow.UnlockedSwordSlash = true;
                    }
                    else if (attackValue == 2)
                    {
                        bossYellow.UnlockedSwordThrust = true;
                    }
                    else
                    {
                        bossYellow.UnlockedSwordFlurry = true;
                    }
                }
                else if (relicType == Relics.Jewels)
                {
                    if (attackValue == 3)
                    {
                        bossYellow.UnlockedJewelsOrbit = true;
                    }
                    else if (attackValue == 2)
                    {
                        bossYellow.UnlockedJewelsAccelerate = true;
                    }
                    else
                    {
                        bossYellow.UnlockedJewelsRicochet = true;
                    }
                }

                attackValue--;


                if (attackValue <= 0)
                {
                    // When no chosen relic is left, attackValue keeps falling below 1 and the
                    // final else branch repeats the third unlock of the last relic.
                    if (chosenRelicList.Count > index + 1)
                    {
                        index++;
                        relicType = chosenRelicList[index];
                        attackValue = 3;
                    }
                }
            }

            // Called after the unlock flags are set, so the boss starts with the chosen attacks
            // available.
            bossYellow.StartYellowFight();

            for (int i = 0; i < relicBanners.Length; i++)
            {
                // Each banner tweens up to the hide height with DOTween.
                relicBanners[i].transform.DOMoveY(relicBannersHidePositionY, relicBannersHideTweenDuration).SetEase(Ease.InSine);
            }

            YellowFightKnockback();

            StartBannerWindAnimation();

            //sound
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowRelics_StartFight, transform.position);
        }
        else
        {
            //sound
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowRelics_Select, transform.position);
        }
    }

    public void YellowFightKnockback()
    {
        int knockbackDir;
        if (bossYellow.Player.playerPositionVirtual.position.x > 0)
        {
            // A player right of centre is pushed right and one left of centre is pushed left, away
            // from x = 0.
            knockbackDir = 1;
        }
        else
        {
            knockbackDir = -1;
        }
        if (knockbackDir == bossYellow.Player.FacingDirection)
        {
            // A player facing the push direction is flipped, so they face the centre while pushed.
            bossYellow.Player.Flip();
        }
        // Horizontal speed is zeroed and vertical speed is kept only when falling, clamped to at
        // most 0.
        bossYellow.Player.SetVelocityXAndY(0f, Mathf.Clamp(bossYellow.Player.rb.velocity.y, -99f, 0.0f));
        bossYellow.Player.StartPlayerStun(relicsChosenPushDuration);
        // A flat curve at 1 keeps the push speed constant for its whole duration.
        bossYellow.Player.StartVariableKnockback(relicsChosenPushSpeed, Vector2.right, knockbackDir, relicsChosenPushDuration, AnimationCurve.Linear(0f, 1f, 1f, 1f));

        bossYellow.Player.InputHandler.ResetCurrentChargeTime();
        playerIsBeingPushed = true;
        fightStartPushParticles.SetActive(true);

        // Gameplay input is turned off while the fight begins.
        GameMaster.GameplayInputsAreActive = false;
    }

    private void Awake()
    {
        NumberOfChosenRelics = 0;
    }

    private void Start()
    {
        int exitIndex;
        if (DataSingleton.YellowArenaRightSide)
        {
            // exitIndex is the entry direction for the cinematic: -1 from the right side, 1 from
            // the left.
            exitIndex = -1;
            player.transform.position = playerStartPositionRight;
        }
        else
        {
            exitIndex = 1;
            player.transform.position = playerStartPositionLeft;
        }

        bossYellow.Player.StartPlayerEnterArenaCinematic(exitIndex, 1f, false);
    }

    private void Update()
    {
        if (playerIsBeingPushed)
        {
            // The push and stun end together once |x| reaches playerMinPushPositionX; with 6, the
            // player stops about 6 units from centre on either side.
            if (Mathf.Abs(bossYellow.Player.transform.position.x) >= playerMinPushPositionX)
            {
                playerIsBeingPushed = false;
                bossYellow.Player.EndPlayerVariableKnockback();
                bossYellow.Player.EndPlayerStun();
            }
        }
    }

    public void StartBannerWindAnimation()
    {
        // Both groups of banner animators fire their triggers in the same frame.
        for (int i = 0; i < blandBannersAnimation1.Length; i++)
        {
            blandBannersAnimation1[i].SetTrigger("trigger1");
        }
        for (int i = 0; i < blandBannersAnimation2.Length; i++)
        {
            blandBannersAnimation2[i].SetTrigger("trigger2");
        }
    }
    #endregion
}
