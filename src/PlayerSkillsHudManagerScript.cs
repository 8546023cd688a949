/*
 * Keeps the skill-gem HUD in step with the player. UpdatePlayerSkills runs on each enable and can
 * be called from outside; it shows or hides each gem according to DataSingleton.unlockedSkillList
 * and resets their sprites. Update then polls player state every frame for each unlocked gem to
 * switch sprites, overlays and cooldown fills. Most gems change only on a transition, using an
 * overlay's activeSelf, a sprite or a cached value as the remembered state. The charged-attack
 * fill is driven only when cyan or purple is unlocked, and SetPetalsHud and SetDefaultHud swap
 * between two HUD roots.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkillsHudManagerScript : MonoBehaviour
{
    [SerializeField] private Image chargedAttackFill;
    [SerializeField] private Image[] chargedAttackBackArray;
    /// <summary>
    /// Its alpha is rewritten by Update while no charged skill is chosen, so UpdatePlayerSkills
    /// resets the fill with whatever alpha was last written.
    /// </summary>
    [SerializeField] private Color chargedAttackFillDefaultColor;
    [SerializeField] private Color chargedAttackFillCyanColor;
    [SerializeField] private Color chargedAttackFillPurpleColor;

    [SerializeField] private Sprite genericGemDeactivatedSprite;
    
    [SerializeField] private GameObject redGemParentObj;
    [SerializeField] private Image redGem;
    [SerializeField] private Sprite redGemActivatedSprite;
    [SerializeField] private GameObject redGemOverlay;

    [SerializeField] private Image cyanGem;
    [SerializeField] private Sprite cyanGemActivatedSprite;
    [SerializeField] private GameObject cyanGemOverlay;

    [SerializeField] private Image blueGem;
    [SerializeField] private GameObject blueGemActivated;
    [SerializeField] private Sprite[] blueGemCooldownSprites;
    [SerializeField] private GameObject blueGemOverlay;
    [SerializeField] private Image blueGemCooldownImage;
    

    [SerializeField] private Image purpleGem;
    [SerializeField] private Sprite purpleGemActivatedSprite;
    [SerializeField] private GameObject purpleGemOverlay;

    [SerializeField] private GameObject yellowGem;
    [SerializeField] private Image yellowGemCooldownImage;
    [SerializeField] private Color yellowGemCooldownColor;
    [SerializeField] private GameObject yellowGemOverlay;

    [SerializeField] private Image brownGem;
    [SerializeField] private GameObject brownGemActivatedObj;

    [SerializeField] private GameObject greenGemParentObj;

    [SerializeField] private GameObject greenGemOverlay;
    [SerializeField] private Image greenGem;
    [SerializeField] private Sprite greenGemActivatedSprite;
    [SerializeField] private Sprite greenGemDeactivatedSprite;

    [SerializeField] private GameObject jadeGemParentObj;

    [SerializeField] private GameObject jadeGemOverlay;
    [SerializeField] private GameObject jadeGemDeactivatedOverlay;

    [SerializeField] private GameObject orangeGemParentObj;
    [SerializeField] private GameObject orangeGemOverlay;
    [SerializeField] private Image orangeGemCooldownImage;

    [SerializeField] public Animator pinkGemAnimator;

    [SerializeField] private GameObject lastHealthPetal;

    [SerializeField] private GameObject defaultHud;
    [SerializeField] private GameObject petalsHud;
    [SerializeField] private Image playerPinkBar;

    private Player player;
    /// <summary>
    /// Set by UpdatePlayerSkills when cyan or purple is unlocked; it gates the whole charged-attack
    /// section of Update.
    /// </summary>
    private bool unlockedCharge;
    /// <summary>
    /// Starts true so that, if blink is ready on the first frame, the ready branch runs once and
    /// sets the white colour, full fill and overlay.
    /// </summary>
    private bool blinkIsOnCooldown = true;

    private float currentFillColorAlpha;
    private float currentNormalizedChargeAmount;
    /// <summary>
    /// Last shield energy Update has seen. UpdatePlayerSkills sets it to -99 so the next Update
    /// sees a change.
    /// </summary>
    private int lastShieldSpriteIndex;
    /// <summary>
    /// Starts at 0, so if the player begins with 0 spear charges the blue gem images are not
    /// refreshed until the count changes.
    /// </summary>
    private int lastSpearChargesAmount;

    /// <summary>
    /// Equals 1 divided by the maximum charges, clamped. A maximum of 4 gives 0.25. A maximum of 0
    /// gives 0, because InverseLerp returns 0 when both bounds match.
    /// </summary>
    private float spearFixedMultiplier;

    /// <summary>
    /// Scratch flag reused for the purple check and then the cyan check in Update.
    /// </summary>
    private bool workBoolean;

    private void Awake()
    {
        // GameMaster.playerStaticRef must already be set here, because Start, Update and
        // UpdatePlayerSkills dereference player.
        player = GameMaster.playerStaticRef;

        unlockedCharge = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        spearFixedMultiplier = Mathf.InverseLerp(0, player.playerData.playerSpearData.spearMaxChargesAmount, 1);
    }

    private void OnEnable()
    {
        // OnEnable runs after Awake, so player is available. The gems are re-synced with the
        // unlock list each time the HUD is enabled.
        UpdatePlayerSkills();
    }

    // Update is called once per frame
    void Update()
    {
        if (player.PetalsBorrowedTimeIsActive)
        {
            // Fraction of borrowed time left, clamped to 0..1. For example, 3 seconds left of a
            // 10-second base duration fills 0.3 of the bar.
            playerPinkBar.fillAmount = Mathf.InverseLerp(0, player.playerData.playerPetalsData.petalsBaseDuration, player.PetalsBorrowedTimeRemainingDuration);
        }

        //GreenGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN))
        {
            // The overlay's activeSelf records the last shown state, so the sprite and overlay
            // change only on the frame HealIsReady flips.
            if (player.greenSkillScript.HealIsReady && greenGemOverlay.activeSelf == false)
            {
                greenGem.sprite = greenGemActivatedSprite;
                greenGemOverlay.SetActive(true);
            }
            else if (!player.greenSkillScript.HealIsReady && greenGemOverlay.activeSelf == true)
            {
                greenGem.sprite = greenGemDeactivatedSprite;
                greenGemOverlay.SetActive(false);
            }
        }

        //YellowGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.YELLOW))
        {
            if (player.PlayerHasBlinkReady == false)
            {
                // On the first frame of a cooldown, switch to the cooldown colour and hide the
                // ready overlay once.
                if (blinkIsOnCooldown == false)
                {
                    blinkIsOnCooldown = true;

                    yellowGemCooldownImage.color = yellowGemCooldownColor;

                    yellowGemOverlay.SetActive(false);
                }

                // The fill grows with the time since the last blink over dashCooldown. With a
                // 2-second cooldown, 0.5 seconds after a blink gives 0.25, and the fill stays at 1
                // once that time has passed.
                yellowGemCooldownImage.fillAmount = Mathf.InverseLerp(0, player.playerData.playerFlashData.dashCooldown, Time.time - player.LastPlayerBlinkTime);
            }
            else if(player.PlayerHasBlinkReady == true && blinkIsOnCooldown == true)
            {
                blinkIsOnCooldown = false;

                yellowGemCooldownImage.color = Color.white;

                yellowGemCooldownImage.fillAmount = 1;

                yellowGemOverlay.SetActive(true);
            }
        }

        //OrangeGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.ORANGE))
        {
            // Runs only when the energy differs from the last value seen. The overlay is switched
            // on only when energy rose and is above 0: a change from 0 to 1 turns it on, but 2 to
            // 1 does not.
            if(player.CurrentShieldEnergy != lastShieldSpriteIndex)
            {
                if(player.CurrentShieldEnergy > lastShieldSpriteIndex && player.CurrentShieldEnergy > 0)
                {
                    orangeGemOverlay.SetActive(true);
                }

                lastShieldSpriteIndex = player.CurrentShieldEnergy;
            }

            if(player.CurrentShieldEnergy <= 0)
            {
                // While the energy is at or below 0, the fill shows recharge progress. With a
                // 4-second delay, 1 second after ShieldBreakTime gives 0.25.
                orangeGemCooldownImage.fillAmount = Mathf.InverseLerp(0, player.playerData.playerShieldData.shieldBreakRechargeDelay, Time.time - player.ShieldBreakTime);
            }
            else if(orangeGemCooldownImage.fillAmount != 0)
            {
                // Cleared once after recovery; the check skips the write when the fill is already
                // 0.
                orangeGemCooldownImage.fillAmount = 0;
            }
        }

        //BlueGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE))
        {
            if (player.SpearCurrentCharges != lastSpearChargesAmount)
            {
                lastSpearChargesAmount = player.SpearCurrentCharges;

                // At or above the maximum, the cooldown image is hidden and the activated object
                // is shown instead.
                if (lastSpearChargesAmount >= player.playerData.playerSpearData.spearMaxChargesAmount)
                {                    
                    blueGemCooldownImage.gameObject.SetActive(false);
                    blueGemActivated.SetActive(true);
                }
                else
                {
                    blueGemActivated.SetActive(false);
                    // Indexed by the current charge count, which is below the maximum here. The
                    // array therefore needs an entry for each count from 0 to maximum minus 1, and
                    // a negative count would fail.
                    blueGemCooldownImage.sprite = blueGemCooldownSprites[player.SpearCurrentCharges];
                    blueGemCooldownImage.gameObject.SetActive(true);                    
                }

                // The overlay is on exactly when charges are at or above the maximum.
                blueGemOverlay.SetActive(lastSpearChargesAmount >= player.playerData.playerSpearData.spearMaxChargesAmount);
            }
        }

        //JadeGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.JADE))
        {
            // The deactivated overlay marks the off state. The static jadeGemShouldBeActive flag
            // turns the gem on. Once retaliateSkillGemActivationDuration has passed since
            // lastJadeGemActivationTime, the else branch turns it off and clears the flag.
            if(jadeGemDeactivatedOverlay.activeSelf == true && PlayerJadeProjectileScript.jadeGemShouldBeActive == true)
            {
                jadeGemDeactivatedOverlay.SetActive(false);

                jadeGemOverlay.SetActive(true);
            }
            else if(jadeGemDeactivatedOverlay.activeSelf == false && Time.time >= PlayerJadeProjectileScript.lastJadeGemActivationTime + player.playerData.playerRetaliationData.retaliateSkillGemActivationDuration)
            {
                PlayerJadeProjectileScript.jadeGemShouldBeActive = false;

                jadeGemDeactivatedOverlay.SetActive(true);

                jadeGemOverlay.SetActive(false);
            }
        }

        //BrownGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN))
        {
            // Mirrors the static brownGemShouldBeActive flag, writing only when the shown state
            // differs.
            if(brownGemActivatedObj.activeSelf == false && PlayerImpactState.brownGemShouldBeActive == true)
            {
                brownGemActivatedObj.SetActive(true);
            }
            else if(brownGemActivatedObj.activeSelf == true && PlayerImpactState.brownGemShouldBeActive == false)
            {
                brownGemActivatedObj.SetActive(false);
            }
        }

        //RedGem
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED))
        {
            // Lit while the scythe is ready or the scythe state is running. Comparing the sprite
            // keeps each branch from repeating every frame.
            if ((player.PlayerHasScytheReady || player.StateMachine.CurrentState == player.ScytheState) && redGem.sprite != redGemActivatedSprite)
            {
                redGem.sprite = redGemActivatedSprite;

                redGemOverlay.SetActive(true);
            }
            else if(player.PlayerHasScytheReady == false && player.StateMachine.CurrentState != player.ScytheState && redGem.sprite != genericGemDeactivatedSprite)
            {
                redGem.sprite = genericGemDeactivatedSprite;

                redGemOverlay.SetActive(false);
            }
        }
        

        //Charged skills
        if (unlockedCharge)
        {
            // Charge progress from 0 to 1 against decoySkillChargeTime, written to the fill amount
            // at the end of this section. For example, 0.3 seconds of a 0.6-second charge time
            // gives 0.5.
            currentNormalizedChargeAmount = Mathf.InverseLerp(0, player.playerData.playerDecoyData.decoySkillChargeTime, player.InputHandler.CurrentChargeTime);

            //ACTUAL SPRITES--------
            //Purple Gem
            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE))
            {
                // Dims the purple backing to 30% opacity while a decoy exists; the purple
                // deactivation branch below restores it to full.
                if(PlayerPurpleDecoyScript.instance != null && chargedAttackBackArray[1].color.a != 0.3f)
                {
                    chargedAttackBackArray[1].color = GameMaster.ReturnColorWithTargetOpacity(chargedAttackBackArray[1].color, 0.3f);
                }
            }

            //Chargefill colors
            if(player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple)
            {
                chargedAttackFill.color = chargedAttackFillPurpleColor;
            }
            else if(player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan)
            {
                chargedAttackFill.color = chargedAttackFillCyanColor;
            }
            else if(player.PlayerCurrentChargedSkill <= Player.PlayerChargedSkills.none)
            {
                 // Below 0.15 seconds the default fill is invisible. From 0.15 seconds the alpha
                 // follows the range 0.075 to 0.25, so it jumps to about 0.43 at 0.15 and reaches
                 // 1 at 0.25 seconds.
                 if(player.InputHandler.CurrentChargeTime >= 0.15f)
                 {
                   currentFillColorAlpha = Mathf.InverseLerp(0.075f, 0.25f, player.InputHandler.CurrentChargeTime);
                 }
                 else
                 {
                   currentFillColorAlpha = 0;
                 }
                 
                // Writes into the serialized colour field itself, so the alpha carries over
                // between frames and into UpdatePlayerSkills.
                chargedAttackFillDefaultColor.a = currentFillColorAlpha;
                 
                chargedAttackFill.color = chargedAttackFillDefaultColor;
            }

            //purple gem activation
            workBoolean = player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple || player.StateMachine.CurrentState == player.DecoyState || PlayerPurpleDecoyScript.instance != null;
            // Purple is shown while purple is the chosen charged skill, the decoy state runs, or a
            // decoy instance exists. Deactivation also restores the backing opacity dimmed above.
            if (workBoolean && purpleGemOverlay.activeSelf == false)
            {                
                purpleGem.sprite = purpleGemActivatedSprite;

                purpleGemOverlay.SetActive(true);
            }
            else if (!workBoolean && purpleGemOverlay.activeSelf == true)
            {
                purpleGem.sprite = genericGemDeactivatedSprite;

                purpleGemOverlay.SetActive(false);

                chargedAttackBackArray[1].color = GameMaster.ReturnColorWithTargetOpacity(chargedAttackBackArray[1].color, 1);
            }

            //cyan gem activation
            workBoolean = player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan || player.StateMachine.CurrentState == player.BowState;
            // Cyan is shown while cyan is the chosen charged skill or the bow state runs.
            if (workBoolean && cyanGemOverlay.activeSelf == false)
            {
                cyanGem.sprite = cyanGemActivatedSprite;

                cyanGemOverlay.SetActive(true);
            }
            else if (!workBoolean && cyanGemOverlay.activeSelf == true)
            {
                cyanGem.sprite = genericGemDeactivatedSprite;

                cyanGemOverlay.SetActive(false);
            }

            chargedAttackFill.fillAmount = currentNormalizedChargeAmount;
        }
    }

    /// <summary>
    /// Reconciles every gem with the unlock list: locked gems are hidden, and unlocked ones are
    /// shown and reset. unlockedCharge is rebuilt from cyan and purple before Update reads it.
    /// </summary>
    public void UpdatePlayerSkills()
    {
        //Default sprite, no skill is being charged        
        chargedAttackFill.fillAmount = 0;
        chargedAttackFill.color = chargedAttackFillDefaultColor;

        //Charging
        
        unlockedCharge = false;

        //Cyan
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
        {
            unlockedCharge = true;

            if (cyanGem.gameObject.activeSelf == false)
            {
                cyanGem.gameObject.SetActive(true);
            }

            if(player.PlayerCurrentChargedSkill != Player.PlayerChargedSkills.cyan)
            {
                cyanGem.sprite = genericGemDeactivatedSprite;
            }
        }
        else
        {
            cyanGem.gameObject.SetActive(false);            
        }
        // Back image 0 belongs to cyan and back image 1 to purple, matching the index used for the
        // purple dimming in Update.
        chargedAttackBackArray[0].gameObject.SetActive(DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN));        

        //Purple
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE))
        {
            unlockedCharge = true;

            if (purpleGem.gameObject.activeSelf == false)
            {
                purpleGem.gameObject.SetActive(true);
            }

            if (player.PlayerCurrentChargedSkill != Player.PlayerChargedSkills.purple)
            {
                purpleGem.sprite = genericGemDeactivatedSprite;
            }
        }
        else
        {
            purpleGem.gameObject.SetActive(false);
        }
        chargedAttackBackArray[1].gameObject.SetActive(DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE));

        //Hud
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PINK))
        {
            if (pinkGemAnimator.gameObject.activeSelf == false)
            {
                pinkGemAnimator.gameObject.SetActive(true);
            }
            // The pink gem takes the place of the last health petal, and this method shows exactly
            // one of the two.
            lastHealthPetal.SetActive(false);
        }
        else
        {
            pinkGemAnimator.gameObject.SetActive(false);
            lastHealthPetal.SetActive(true);
        }

        //Jade
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.JADE))
        {   
            if(jadeGemParentObj.activeSelf == false)
            {
                // On first reveal the gem starts with its deactivated overlay on, which is the off
                // state Update expects.
                jadeGemDeactivatedOverlay.SetActive(true);               
                jadeGemParentObj.SetActive(true);
            }
        }
        else
        {
            jadeGemParentObj.gameObject.SetActive(false);
        }

        //Orange
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.ORANGE))
        {
            if(orangeGemParentObj.activeSelf == false)
            {
                player.UpdateOrangeGemState();

                // -99 is used as a value the shield energy will not match, forcing Update's change
                // branch on the next frame so the overlay is re-evaluated.
                lastShieldSpriteIndex = -99;

                orangeGemParentObj.SetActive(true);
            }
        }
        else
        {
            orangeGemParentObj.SetActive(false);
        }

        // Called again whether or not orange is unlocked, so a newly revealed orange gem gets this
        // call twice.
        player.UpdateOrangeGemState();
        

        //Yellow
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.YELLOW))
        {
            if (yellowGem.activeSelf == false)
            {
                yellowGem.SetActive(true);
            }
        }
        else
        {
            yellowGem.SetActive(false);
        }

        //Green
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN))
        {
            if (greenGemParentObj.activeSelf == false)
            {
                greenGemParentObj.SetActive(true);
            }
        }
        else
        {
            greenGemParentObj.SetActive(false);

            // Locking green also switches off the player's green skill object if it exists and is
            // active.
            if(player.greenSkillScript != null && player.greenSkillScript.gameObject.activeSelf == true)
            {
                player.greenSkillScript.gameObject.SetActive(false);
            }
        }

        //Brown
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN))
        {
            if (brownGem.gameObject.activeSelf == false)
            {
                brownGem.gameObject.SetActive(true);
            }
        }
        else
        {
            brownGem.gameObject.SetActive(false);
        }

        //Red
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED))
        {
            if (redGemParentObj.activeSelf == false)
            {
                redGemParentObj.SetActive(true);
            }

            // Reset to the deactivated sprite; Update switches it back on the next frame if the
            // scythe is ready.
            redGem.sprite = genericGemDeactivatedSprite;
        }
        else
        {
            redGemParentObj.SetActive(false);
        }

        //Blue
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE))
        {
            if (blueGem.gameObject.activeSelf == false)
            {
                blueGem.gameObject.SetActive(true);
            }
        }
        else
        {
            blueGem.gameObject.SetActive(false);
        }


        // Each of these two calls is skipped while InputHandler or PlayerHealth, respectively, is
        // null.
        if(player.InputHandler != null)
        {
            player.UpdatePlayerSkillMaxChargeTime();
        }

        if(player.PlayerHealth != null)
        {
            player.PlayerHealth.ChangePlayerHealth(0);
        }
    }

    public void BreakPinkGem()
    {
        // Fires the pink gem animator's break trigger.
        pinkGemAnimator.SetTrigger("break");
    }    

    public void SetPetalsHud()
    {
        // Shows exactly one of the two HUD roots; SetDefaultHud does the reverse.
        defaultHud.SetActive(false);
        petalsHud.SetActive(true);
    }

    public void SetDefaultHud()
    {
        petalsHud.SetActive(false);
        defaultHud.SetActive(true);
    }
}
