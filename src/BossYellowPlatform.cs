/*
 * Bobs a drop-down platform up and down with DOTween and sinks it to its resting height while the
 * player stands on it. Update compares DropDownPlatformScript.currentDropDownPlatform with this
 * platform's own DropDownPlatformScript to switch between the two modes. Every switch kills the
 * running tween before starting the next one.
 */
using DG.Tweening;
using UnityEngine;

public class BossYellowPlatform : MonoBehaviour
{
    [SerializeField] private DropDownPlatformScript dropDownPlatform;
    [SerializeField] private float tweenLength = 0.1f;
    [SerializeField] private float tweenDuration = 1f;
    [SerializeField] private float fastTweenDurationByDistance = 0.05f;

    private Tween currentTween = null;

    private bool playerOnPlatform = false;

    private float startHeight;

    private void Awake()
    {
        // Captured before Start begins tweening, so the bob is measured from the placed height.
        startHeight = transform.position.y;
    }

    void Start()
    {
        KillCurrentTweenIfNotNull();
        GoUp();
    }

    void Update()
    {
        if (!playerOnPlatform)
        {
            if (DropDownPlatformScript.currentDropDownPlatform != null && DropDownPlatformScript.currentDropDownPlatform == dropDownPlatform)
            {
                if (GameMaster.playerStaticRef.IsGrounded || GameMaster.playerStaticRef.LedgeGrabState.isLedgeGrabbing)
                {
                    playerOnPlatform = true;
                    // Killing first keeps the old tween's OnComplete from starting another loop
                    // that would fight the new tween.
                    KillCurrentTweenIfNotNull();
                    GoDownFast();
                }
            }
        }
        else
        {
            if (DropDownPlatformScript.currentDropDownPlatform == null || DropDownPlatformScript.currentDropDownPlatform != dropDownPlatform) //When dropping down with passThrought == 0 --- DropDownPlatformScript "CancelDropDown()"
            {
                playerOnPlatform = false;
                KillCurrentTweenIfNotNull();
                GoUp();
            }
        }
    }

    private void GoUp()
    {
        // GoUp and GoDown start each other on completion, looping until the tween is killed.
        currentTween = transform.DOMoveY(startHeight + tweenLength, tweenDuration).SetEase(Ease.InOutSine).OnComplete(() => GoDown());
    }

    private void GoDown()
    {
        currentTween = transform.DOMoveY(startHeight, tweenDuration).SetEase(Ease.InOutSine).OnComplete(() => GoUp());
    }

    private void GoDownFast()
    {
        // Duration scales with distance: 0.1 above the rest height at 0.05 per unit gives 0.005
        // seconds, and OutBack overshoots slightly before settling.
        currentTween = transform.DOMoveY(startHeight, Mathf.Abs(startHeight - transform.position.y) * fastTweenDurationByDistance).SetEase(Ease.OutBack).OnComplete(() => currentTween = null);
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }
}
