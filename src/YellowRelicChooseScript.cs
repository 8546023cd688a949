/*
 * Lets the player pick a relic by walking into a trigger and interacting. Entering the trigger
 * registers this object with InputHandler and shows a prompt. PerformInteraction lifts and lights
 * the relic and reports the choice to the fight manager, and LowerRelic later sinks and hides it.
 * The light's intensity follows lightCurve, sampled forward from zero after a pick. It is sampled
 * backward from the curve's end once SetLightIsRegressingTrue runs, either directly or after
 * InvokeLightIsRegressing's delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class YellowRelicChooseScript : MonoBehaviour, IInteractive
{
    [SerializeField]
    private YellowFightManagerScript managerScript = default;
    [SerializeField]
    private Transform relicTransform = default;
    [SerializeField]
    private int relicIndex = default;
    [SerializeField]
    private AnimationCurve lightCurve = default;
    [SerializeField]
    private BossYellow bossYellow = default;
    [SerializeField]
    private Light2D relicChooseLight = default;
    [SerializeField]
    private FadeTextScript relicInput = default;
    [SerializeField]
    private Collider2D triggerObj = default;
    [SerializeField]
    private float relicRiseHeight = 2, relicRiseDuration = 1, relicLowerHeight = 4, relicLowerDuration = 2;
    float lightCurveTime, lightCurveDuration;
    bool lightIsActive, lightCurveIsRegressing;

    void Start()
    {
        // The curve's duration is the time of its last keyframe, so lightCurve needs at least one
        // key or this index fails.
        var auxKeyframe = this.lightCurve[this.lightCurve.length - 1];
        this.lightCurveDuration = auxKeyframe.time;
    }

    void Update()
    {
        if (this.lightIsActive)
        {
            if (this.lightCurveIsRegressing)
            {
                // Time runs backward from the curve's end while regressing; it isn't clamped in
                // either direction, so outside the keys Evaluate returns whatever the curve's wrap
                // mode gives.
                this.lightCurveTime -= Time.deltaTime;
            }
            else
            {
                this.lightCurveTime += Time.deltaTime;
            }
            // Intensity is rewritten every frame once the light is active, even after time has
            // passed either end of the curve.
            this.relicChooseLight.intensity = this.lightCurve.Evaluate(this.lightCurveTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        InputHandler.CurrentInteractive = this;
        relicInput.ActivateObj();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Clears the registration only if it still points at this object, so leaving doesn't
        // unregister another interactive the player has entered since.
        if (InputHandler.CurrentInteractive == (IInteractive)this)
        {
            InputHandler.CurrentInteractive = null;
        }
        relicInput.SetIsRegressingToTrue();
    }

    public void LowerRelic()
    {
        this.triggerObj.enabled = false;
        if (InputHandler.CurrentInteractive == (IInteractive)this)
        {
            InputHandler.CurrentInteractive = null;
        }
        // Waits half a second, eases the relic down by relicLowerHeight over relicLowerDuration,
        // then deactivates it.
        relicTransform.DOMoveY(relicTransform.position.y - relicLowerHeight, relicLowerDuration).SetDelay(.5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            this.relicTransform.gameObject.SetActive(false);
        });
    }

    public void InvokeLightIsRegressing(float delay)
    {
        this.Invoke(nameof(SetLightIsRegressingTrue), delay);
    }

    public void SetLightIsRegressingTrue()
    {
        this.lightCurveIsRegressing = true;
        // Jumping to the last key's time makes the light fade back along the same curve it rose
        // on.
        this.lightCurveTime = this.lightCurveDuration;
    }

    public void PerformInteraction()
    {
        this.relicChooseLight.gameObject.SetActive(true);
        this.relicInput.SetIsRegressingToTrue();
        if (InputHandler.CurrentInteractive == (IInteractive)this)
        {
            InputHandler.CurrentInteractive = null;
        }
        // Disabling the trigger keeps the prompt and the interaction from coming back for this
        // relic.
        this.triggerObj.enabled = false;
        this.lightIsActive = true;
        this.lightCurveTime = 0;
        relicTransform.DOMoveY(relicTransform.position.y + relicRiseHeight, relicRiseDuration).SetEase(Ease.InOutSine);
        // relicIndex is cast straight to a Relics value, so it must match one.
        managerScript.ChooseRelic((YellowFightManagerScript.Relics)this.relicIndex);
    }
}
