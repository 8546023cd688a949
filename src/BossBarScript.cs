/*
 * Drives a two-layer boss health bar: fill jumps at once to the current health fraction, and
 * secondaryFill trails behind, then shrinks toward it. A health update sets the new fill, records
 * where the trail starts and the time window it shrinks over, and schedules ReduceSecondaryFill
 * with Invoke after the GameMaster delay. That call only raises a flag; Update then lerps the
 * trail across the window until it is no longer above fill. BossMaxHealth is static and is the
 * divisor for every fraction, so it must be set before the first update.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBarScript : MonoBehaviour
{
    /// <summary>
    /// If this is 0, Mathf.InverseLerp(0, 0, health) returns 0, so the bar reads empty.
    /// </summary>
    public static float BossMaxHealth { get; set; }

    public static float BossCurrentHP { get; set; }

    [SerializeField]
    public Image fill;
    public Image secondaryFill;

    /// <summary>
    /// Static handle set in Awake; if several bars exist, the last one to wake wins.
    /// </summary>
    public static BossBarScript instance;
    private GameMaster gameMaster;

    private bool isReducingSecondaryFill;
    private float secondaryFillGoal;
    /// <summary>
    /// Fraction from 0 to 1 of the shrink window, recomputed from Time.time every frame.
    /// </summary>
    private float interpolater;
    private float secondaryFillStartValue;
    private float startTimeToReduceSecondaryFill;
    private float finalTimeToReduceSecondaryFill;
    public void Awake()
    {
        instance = this;
        gameMaster = FindObjectOfType<GameMaster>();
        isReducingSecondaryFill = false;
        fill.fillAmount = 1;
        secondaryFill.fillAmount = 1;
    }


    private void Update()
    {
        if(isReducingSecondaryFill)
        {
            if (secondaryFill.fillAmount > fill.fillAmount)
            {
                // Uses the fraction from the previous frame, so the trail lags one frame behind
                // the clock.
                secondaryFill.fillAmount = Mathf.Lerp(secondaryFillStartValue, secondaryFillGoal, interpolater);
                float time = Time.time;
                interpolater = Mathf.InverseLerp(startTimeToReduceSecondaryFill,finalTimeToReduceSecondaryFill, time);
            }
            else
            {
                isReducingSecondaryFill = false;
            }
        }
        
    }

    /// <summary>
    /// Every call restarts the delay, so rapid hits keep the trail still until they stop.
    /// </summary>
    public void UpdateBossHealthBar(float health)
    {

        // After a heal or a finished shrink, the trail is raised back to the old fill so it starts
        // from the previous health.
        if(secondaryFill.fillAmount < fill.fillAmount)
        {
            secondaryFill.fillAmount = fill.fillAmount;
        }
        isReducingSecondaryFill = false;

        // InverseLerp clamps, so with BossMaxHealth 1000, health 750 gives 0.75 and any negative
        // health gives 0.
        float currentFill = Mathf.InverseLerp(0, BossMaxHealth, health);
        fill.fillAmount = currentFill;

        interpolater = 0;
        secondaryFillStartValue = secondaryFill.fillAmount;
        // At Time.time 10 with delay 1 and duration 1, the trail shrinks from 11s to 12s.
        startTimeToReduceSecondaryFill = Time.time + gameMaster.bossBarDelayToReduceSecondaryFill;
        finalTimeToReduceSecondaryFill = Time.time + gameMaster.bossBarDelayToReduceSecondaryFill + gameMaster.bossBarTimeToReduceSecondaryFill;


        
        // Aiming 0.01 below fill makes Update's stop test succeed: with fill 0.6 the lerp ends at
        // 0.59, which is below 0.6.
        secondaryFillGoal = currentFill - 0.01f;

        // Cancelling first leaves only one pending call.
        CancelInvoke("ReduceSecondaryFill");
        Invoke("ReduceSecondaryFill", gameMaster.bossBarDelayToReduceSecondaryFill);
        
    }

    /// <summary>
    /// With ignoreSecondaryFill false this restarts the timer like the other overload. With true, a
    /// trail that is not ahead snaps to the new fill. A trail that is ahead keeps its running
    /// window and only retargets its goal.
    /// </summary>
    public void UpdateBossHealthBar(float health, bool ignoreSecondaryFill)
    {
        bool firstTime = false;
        if (secondaryFill.fillAmount <= fill.fillAmount)
        {
            secondaryFill.fillAmount = fill.fillAmount;
            firstTime = true;
        }

        float currentFill = Mathf.InverseLerp(0, BossMaxHealth, health);
        fill.fillAmount = currentFill;

        secondaryFillGoal = currentFill - 0.01f;

        // Keeps the start value of a shrink already in progress so the lerp does not jump.
        if (!isReducingSecondaryFill)
        {
            secondaryFillStartValue = secondaryFill.fillAmount;
            interpolater = 0;
        }


        if (ignoreSecondaryFill == false)
        {

            isReducingSecondaryFill = false;
            startTimeToReduceSecondaryFill = Time.time + gameMaster.bossBarDelayToReduceSecondaryFill;
            finalTimeToReduceSecondaryFill = Time.time + gameMaster.bossBarDelayToReduceSecondaryFill + gameMaster.bossBarTimeToReduceSecondaryFill;

            CancelInvoke("ReduceSecondaryFill");
            Invoke("ReduceSecondaryFill", gameMaster.bossBarDelayToReduceSecondaryFill);
            return;
        }

        if(firstTime)
        {
            secondaryFill.fillAmount = fill.fillAmount;
            return;
        }
    }

    /// <summary>
    /// Called through Invoke by its string name, so renaming it silently breaks the delay.
    /// </summary>
    public void ReduceSecondaryFill()
    {
        isReducingSecondaryFill = true;
    }
}
