/*
 * Controls the speed of the arena mechanisms by tweening, with DOTween, two static multipliers on
 * PurpleMechanismsMovementScript: one for all movement and one for the secondary set. currentTween
 * and currentTween2 each hold at most one running tween, and every change kills the previous one
 * first, so only the latest request writes to each multiplier. Raising the speed sets the global
 * audio parameter purple_mechanism to 1, and SetMechanismsToDefault sets it back to 0. The stuck
 * gear animator runs whenever the target speed is not zero.
 */
using DG.Tweening;
using UnityEngine;

public class PurpleArenaMechanismsManager : MonoBehaviour
{
    // Variables
    [SerializeField] private PurpleMechanismsMovementScript[] mainMechanismsArray, secondaryMechanismsArray;
    [SerializeField] private Animator stuckGearAnimator;
    [SerializeField] private GameObject[] sparksArray;
    private BossPurple bossPurple;
    private Tween currentTween, currentTween2;

    private void Awake()
    {
        // Needs a BossPurple in the scene, because Start and every adjustment read its default
        // rate and data.
        bossPurple = FindObjectOfType<BossPurple>();
    }

    private void Start()
    {
        stuckGearAnimator.enabled = false;
        // Starts the shared multiplier at the default rate without a tween; the secondary
        // mechanisms start switched on only from overclock level upward.
        PurpleMechanismsMovementScript.currentMovementSpeedMultiplier = bossPurple.CurrentMechanismsDefaultRate;
        for (int i = 0; i < secondaryMechanismsArray.Length; i++)
        {
            secondaryMechanismsArray[i].mechanismIsActivated = DataSingleton.BossFightLevel >= bossPurple.bossPurpleData.overclockMinLvToUse;
        }
    }

    /// <summary>
    /// Killing the tweens stops them from writing to the static multipliers after this object is
    /// disabled. Their OnComplete callbacks do not run on Kill.
    /// </summary>
    private void OnDisable()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
        if (currentTween2 != null)
        {
            currentTween2.Kill();
            currentTween2 = null;
        }
    }

    public void AdjustMechanisms(float generalMultiplier, float timeToChangeMultiplier)
    {
        GenericAdjustMechanismsLogic(generalMultiplier, timeToChangeMultiplier);
    }

    public void AdjustMechanismsAndChangeSecondary(float generalMultiplier, float timeToChangeMultiplier, bool secondaryActive)
    {
        GenericAdjustMechanismsLogic(generalMultiplier, timeToChangeMultiplier);
        ChangeSecondaryMechanismsState(secondaryActive, generalMultiplier);
    }

    /// <summary>
    /// Turning on activates the secondary mechanisms at once and ramps their multiplier over 0.5 s.
    /// Turning off ramps the multiplier to 0 and deactivates them only when that tween completes,
    /// so a kill before then leaves them active.
    /// </summary>
    private void ChangeSecondaryMechanismsState(bool activeState, float multiplier)
    {
        if (currentTween2 != null)
        {
            currentTween2.Kill();
        }
        if (activeState)
        {
            currentTween2 = DOTween.To(() => PurpleMechanismsMovementScript.currentSecondaryMultiplier, x => PurpleMechanismsMovementScript.currentSecondaryMultiplier = x, multiplier, .5f).SetEase(Ease.Linear).OnComplete(() => { currentTween2 = null; });
            for (int i = 0; i < secondaryMechanismsArray.Length; i++)
            {
                secondaryMechanismsArray[i].mechanismIsActivated = true;
            }
        }
        else
        {
            currentTween2 = DOTween.To(() => PurpleMechanismsMovementScript.currentSecondaryMultiplier, x => PurpleMechanismsMovementScript.currentSecondaryMultiplier = x, 0, .5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                currentTween2 = null;
                for (int i = 0; i < secondaryMechanismsArray.Length; i++)
                {
                    secondaryMechanismsArray[i].mechanismIsActivated = false;
                }
            });
        }
    }

    private void GenericAdjustMechanismsLogic(float generalMultiplier, float timeToChangeMultiplier)
    {
        // Only a target above the current default rate raises the audio parameter; lower targets
        // leave it unchanged.
        if (generalMultiplier > bossPurple.CurrentMechanismsDefaultRate)
        {
            AudioSingletonScript.Instance.SetGlobalParameterByName("purple_mechanism", 1);
        }
        // Clears pending invokes on this component and the boss's scheduled mechanism increase, so
        // a delayed increase cannot override the new target.
        CancelInvoke();
        bossPurple.CancelInvoke("IncreaseMechanismsForPlatformDropRise");
        // The previous tween is killed before a new one starts, so only one tween writes to the
        // multiplier at a time.
        if (currentTween != null)
        {
            currentTween.Kill();
        }
        currentTween = DOTween.To(() => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier, x => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier = x, generalMultiplier, timeToChangeMultiplier).SetEase(Ease.Linear).OnComplete(() => { currentTween = null; });
        // Set right away from the target rather than when the tween ends, so the gear stops at
        // once when the target is 0.
        stuckGearAnimator.enabled = generalMultiplier != 0 ? true : false;
    }

    /// <summary>
    /// Restores both multipliers to the default over 1 s. With deactivateSecondary the secondary
    /// ramps to 0 and switches off at the end; otherwise it ramps to the default rate and its
    /// activation flags stay as they are.
    /// </summary>
    public void SetMechanismsToDefault(bool deactivateSecondary)
    {
        AudioSingletonScript.Instance.SetGlobalParameterByName("purple_mechanism", 0);
        if (currentTween != null)
        {
            currentTween.Kill();
        }
        currentTween = DOTween.To(() => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier, x => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier = x, bossPurple.CurrentMechanismsDefaultRate, 1).SetEase(Ease.Linear).OnComplete(() => { currentTween = null; });

        if (currentTween2 != null)
        {
            currentTween2.Kill();
        }
        if (deactivateSecondary)
        {
            currentTween2 = DOTween.To(() => PurpleMechanismsMovementScript.currentSecondaryMultiplier, x => PurpleMechanismsMovementScript.currentSecondaryMultiplier = x, 0, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                currentTween2 = null;
                for (int i = 0; i < secondaryMechanismsArray.Length; i++)
                {
                    secondaryMechanismsArray[i].mechanismIsActivated = false;
                }
            });
        }
        else
        {
            currentTween2 = DOTween.To(() => PurpleMechanismsMovementScript.currentSecondaryMultiplier, x => PurpleMechanismsMovementScript.currentSecondaryMultiplier = x, bossPurple.CurrentMechanismsDefaultRate, 1).SetEase(Ease.Linear).OnComplete(() => { currentTween2 = null; });
        }
        stuckGearAnimator.enabled = bossPurple.CurrentMechanismsDefaultRate != 0 ? true : false;
    }
}
