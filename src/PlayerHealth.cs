/*
 * Tracks the player's current and maximum health and shows changes on the heart animators and the
 * screen vignette. Every change made through ChangePlayerHealth stores the previous value, clamps
 * the new one and sets a flag. The next Update then runs UpdateAnimators, which fires a heal
 * trigger on hearts that have just filled and clears the flag. Update also keeps the damage pulse
 * effect on only while health is exactly 1. The static greenHeal flag is reset on Awake and read
 * when choosing the heal trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
    public int PlayerMaxHealth { get; private set; }
    public int PlayerCurrentHealth { get; private set; }


    [SerializeField] public Image[] hearts;
    [SerializeField] public Animator[] animators;
    [SerializeField] public GameObject DamagePulseEffect;
    [SerializeField] public PlayerSkillsHudManagerScript hudManager;

    /// <summary>
    /// Read only when a heal trigger is fired, to choose the green or white variant.
    /// </summary>
    public static bool greenHeal;

    private bool elementsNeedUpdate;
    /// <summary>
    /// Health before the latest change; hearts from this index up to the new health count as newly
    /// healed.
    /// </summary>
    private int oldHealthValue;
    [SerializeField] private GameObject playerWhiteHealEffect;

    private void Awake()
    {
        greenHeal = false;
    }

    private void Start()
    {
        PlayerMaxHealth = GameMaster.playerStaticRef.playerData.playerMaxHealth;
        ChangePlayerHealth(PlayerMaxHealth);
    }

    private void OnEnable()
    {
        // PlayerMaxHealth stays zero until Start loads it, so the first enable skips the refresh.
        if (PlayerMaxHealth != 0)
            UpdateAnimators();
    }

    private void Update()
    {
        if (elementsNeedUpdate == true)
        {
            UpdateAnimators();
        }

        if (DamagePulseEffect != null)
        {
            if (PlayerCurrentHealth == 1)
            {
                if (DamagePulseEffect.activeSelf == false)
                {
                    DamagePulseEffect.SetActive(true);
                }
            }
            else
            {
                if (DamagePulseEffect.activeSelf == true)
                {
                    DamagePulseEffect.SetActive(false);
                }
            }
        }
    }

    public void UpdateAnimators()
    {
        // Heart i is filled when i < PlayerCurrentHealth. For example, going from 2 to 4 health
        // fires heal triggers on hearts 2 and 3, keeps hearts 0 and 1 active, and sets hearts 4
        // and up inactive. Disabled or inactive animators are skipped.
        for (int i = 0; i < animators.Length; i++)
        {
            if (animators[i].enabled == true && animators[i].isActiveAndEnabled == true)
            {
                if (i >= PlayerCurrentHealth)
                {
                    animators[i].SetBool("active", false);
                }
                else
                {
                    if (i >= oldHealthValue)
                    {
                        if (greenHeal == true)
                        {
                            animators[i].SetTrigger("greenHealTrigger");
                        }
                        else
                        {
                            animators[i].SetTrigger("whiteHealTrigger");
                        }
                    }

                    animators[i].SetBool("active", true);
                }
            }
        }

        // Health 1 and 2 have their own vignette values; any other amount, including 0, uses the
        // full-health value.
        if (PlayerCurrentHealth == 1)
        {
            GameMaster.playerStaticRef.gameMaster.ChangeVignetteIntensityTo(GameMaster.playerStaticRef.playerData.player1HpVignetteIntensity, GameMaster.playerStaticRef.playerData.playerLowHpVignetteChangeDuration);
        }
        else if (PlayerCurrentHealth == 2)
        {
            GameMaster.playerStaticRef.gameMaster.ChangeVignetteIntensityTo(GameMaster.playerStaticRef.playerData.player2HpVignetteIntensity, GameMaster.playerStaticRef.playerData.playerLowHpVignetteChangeDuration);
        }
        else
        {
            GameMaster.playerStaticRef.gameMaster.ChangeVignetteIntensityTo(GameMaster.playerStaticRef.playerData.playerFullHpVignetteIntensity, GameMaster.playerStaticRef.playerData.playerLowHpVignetteChangeDuration);
        }

        elementsNeedUpdate = false;
    }

    public void SetPlayerHealth(int finalValue)
    {
        PlayerCurrentHealth = finalValue;
    }

    public void ChangePlayerHealth(int amount, bool playWhiteHealEffect)
    {
        if (playWhiteHealEffect == true && playerWhiteHealEffect != null)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerRegeneration_Burst, GameMaster.playerStaticRef.transform.position);

            playerWhiteHealEffect.transform.position = GameMaster.playerStaticRef.transform.position;
            playerWhiteHealEffect.SetActive(true);
        }

        ChangePlayerHealth(amount);
    }

    public void ChangePlayerHealth(int amount)
    {
        oldHealthValue = PlayerCurrentHealth;
        // With max 5 and current 4, adding 3 gives 5 and adding -6 gives 0.
        PlayerCurrentHealth = Mathf.Clamp(PlayerCurrentHealth + amount, 0, PlayerMaxHealth);

        elementsNeedUpdate = true;
    }
}
