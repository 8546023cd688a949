/*
 * Hold-to-delete control. While navigation input points down, a DOTween tween raises
 * currentFillAmount toward 1 and fires deleteSlotEvent when it completes. Releasing early replaces
 * it with a reverse tween back to 0. Update starts both tweens and copies currentFillAmount into
 * the fill image while a fill is in motion. The flags fillIsMoving and fillIsDecreasing decide
 * which tween may start, and OnDisable kills any running tween.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;

public class DeleteSlotScript : MonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private TMP_Text deleteText;
    [SerializeField] private Image deleteArrow;

    [SerializeField] private Color deleteTextNotSelectedColor;
    [SerializeField] private Color deleteTextSelectedColor;
    [SerializeField] private Color deleteArrowNotSelectedColor;
    [SerializeField] private Color deleteArrowSelectedColor;
    [SerializeField] private float tweenDuration = 2f;

    [SerializeField] private InputHandler inputHandler;

    public UnityEvent deleteSlotEvent;
    private bool deleteInput;

    private Tween currentTween;
    private bool fillIsDecreasing;
    private bool fillIsMoving;
    private float currentFillAmount;

    private void OnEnable()
    {
        fillIsDecreasing = false;
        deleteInput = false;
        currentFillAmount = 0;
        fillImage.fillAmount = currentFillAmount;

        deleteArrow.color = deleteArrowNotSelectedColor;
        deleteText.color = deleteTextNotSelectedColor;
    }

    private void OnDisable()
    {
        // Killing the tween here keeps a half-finished hold from firing deleteSlotEvent after the
        // object is hidden.
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    private void Update()
    {
        // Only an exact -1 on the normalized Y axis counts as holding the delete input.
        deleteInput = (inputHandler.NormalizedNavigationInputY == -1);

        // Input is ignored while the reverse tween runs; a new press can start only after that
        // tween completes and clears both flags.
        if (!fillIsDecreasing)
        {
            if (!fillIsMoving && (deleteInput == true))
            {
                deleteArrow.color = deleteArrowSelectedColor;
                deleteText.color = deleteTextSelectedColor;
                fillIsMoving = true;
                // Runs currentFillAmount up to 1 over tweenDuration, starting from its current
                // value; the slot is deleted only if the hold lasts until completion.
                currentTween = DOTween.To(() => currentFillAmount, x => currentFillAmount = x, 1f, tweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    deleteSlotEvent.Invoke();
                    currentTween = null;
                });
            }

            else if (fillIsMoving && (deleteInput == false))
            {
                deleteArrow.color = deleteArrowNotSelectedColor;
                deleteText.color = deleteTextNotSelectedColor;
                fillIsDecreasing = true;
                currentTween.Kill();
                currentTween = null;
                // Reverse time scales with how full the bar is. With tweenDuration 2 and
                // fillAmount 0.5, InverseLerp(-0.01, 1, 0.5) is about 0.505, so the reverse takes
                // about 1.01 s. The -0.01 lower bound keeps the duration above zero when
                // fillAmount is 0 (about 0.02 s).
                float tweenReversingDuration = tweenDuration * Mathf.InverseLerp(-0.01f, 1f, fillImage.fillAmount);
                currentTween = DOTween.To(() => currentFillAmount, x => currentFillAmount = x, 0f, tweenReversingDuration).OnComplete(() =>
                {
                    currentTween = null;
                    fillIsMoving = false;
                    fillIsDecreasing = false;
                });
            }
        }

        // Before any tween has started, copying is skipped and the image keeps the value OnEnable
        // set.
        if (fillIsMoving)
        {
            fillImage.fillAmount = currentFillAmount;
        }
    }
}
