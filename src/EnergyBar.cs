/*
 * Drives an energy bar's UI each frame. A glow object is shown once currentEnergy reaches 100 and
 * given a fade trigger below it, and a pending timed reset returns the fills to the white colour
 * from player data. Two tweens animate fill amounts: each keeps a start value, a goal, and a start
 * and end time. Every frame Time.time is mapped onto 0..1 with InverseLerp and the fill is lerped
 * from start to goal. The secondary fill shrinks only while it is wider than the main fill, and
 * the main fill grows only while it is below its goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBar : MonoBehaviour
{
    public Gradient gradient;
    public Image fill;
    public Image secondaryFill;
    public Image secondaryFillFilter;

    public static EnergyBar instance;
    [SerializeField] private PlayerData playerData;
    [SerializeField] private Player player;
    [SerializeField] private Image tip;
    [SerializeField] private Image fillImage;

    [SerializeField] private GameObject fullEnergyBarObj;
    [SerializeField] private Animator fullEnergyBarGlowAnim;

    public float currentEnergy;
    private float energyColorResetCounter;
    private bool waitingForColorReset;
    private float fillGoal;
    private float interpolaterDecrease;
    private float interpolaterIncrease;
    private bool isReducingSecondaryFill;
    private bool isIncreasingEnergy;
    private float secondaryFillGoal;
    private float secondaryFillStartValue;
    private float fillStartValue;
    private float startTimeToReduceSecondaryFill;
    private float finalTimeToReduceSecondaryFill;
    private float startTimeToIncreaseFill;
    private float finalTimeToIncreaseFill;
    private float workFloat;

    public void Awake()
    {
        // With several bars, the last one to run Awake is the one other code reaches through this
        // static field.
        instance = this;
    }

    void Update()
    {
        if (currentEnergy >= 100 && !fullEnergyBarGlowAnim.gameObject.activeSelf) fullEnergyBarGlowAnim.gameObject.SetActive(true);
        else if (currentEnergy < 100 && fullEnergyBarGlowAnim.gameObject.activeSelf) fullEnergyBarGlowAnim.SetTrigger("fade");
        if (waitingForColorReset && Time.time >= energyColorResetCounter)
        {
            ChangeEnergyBarColor(playerData.whiteColor);
            waitingForColorReset = false;
        }
        if (isReducingSecondaryFill) // DECREASE THE BIG SECONDARY FILL'S WIDTH
        {
            if (secondaryFill.fillAmount > fill.fillAmount)
            {
                secondaryFill.fillAmount = Mathf.Lerp(secondaryFillStartValue, secondaryFillGoal, interpolaterDecrease);
                secondaryFillFilter.fillAmount = secondaryFill.fillAmount;
                float timePassed = Time.time;
                // The fraction is updated after the lerp, so each frame's fill uses the previous
                // frame's fraction. InverseLerp clamps to 0..1, so after the end time the fill
                // rests at its goal.
                interpolaterDecrease = Mathf.InverseLerp(startTimeToReduceSecondaryFill, finalTimeToReduceSecondaryFill, timePassed);
            }
            else isReducingSecondaryFill = false;
        }
        if (isIncreasingEnergy) // INCREASE THE FILL's WIDTH
        {
            if (fill.fillAmount < fillGoal)
            {
                fill.fillAmount = Mathf.Lerp(fillStartValue, fillGoal, interpolaterIncrease);
                float timePassed = Time.time;
                interpolaterIncrease = Mathf.InverseLerp(startTimeToIncreaseFill, finalTimeToIncreaseFill, timePassed);
            }
            else isIncreasingEnergy = false;
        }
        Mathf.Lerp(fill.rectTransform.rect.xMin, fill.rectTransform.rect.xMax, fill.fillAmount);
    }

    public void ChangeEnergyColorIfNotWaitingForReset()
    {
        if (!waitingForColorReset)
        {
            ChangeEnergyBarColor(playerData.whiteColor);
        }
    }

    public void ChangeEnergyBarColor(Color c)
    {
        fill.color = c;
        secondaryFill.color = c;
        fullEnergyBarGlowAnim.GetComponent<Image>().color = c;
        // Any explicit colour change also cancels a pending timed reset, because Update checks
        // this flag before restoring white.
        waitingForColorReset = false;
    }
}
