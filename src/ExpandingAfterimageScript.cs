/*
 * Animates a pooled afterimage sprite by driving its opacity and uniform scale along one
 * AnimationCurve, then returns it to the boss pool. ExpandingAfterimage copies a renderer's sprite
 * and flip and plays the curve forward from time 0. ShrinkingAfterimage takes a sprite and plays
 * the curve backward from the last key's time, leaving flipX as it was. Each frame, both alpha and
 * scale are lerped from the start values toward the final ones by the curve's value at curveTime.
 */
using UnityEngine;

public class ExpandingAfterimageScript : MonoBehaviour
{
    [SerializeField] private AnimationCurve expandCurve;
    [SerializeField] private SpriteRenderer afterimageSpriteRenderer;

    /// <summary>
    /// curveTime moves by deltaTime divided by the duration, so it is normalized: with a duration
    /// of 0.5 and a 0.02 s frame, it moves 0.04 per frame.
    /// </summary>
    private float curveTime;
    private float currentStartScale, currentLastScale, currentDuration;
    private Color currentStartColor;
    private float currentFinalAlpha;
    private bool imageActive;
    private bool shrinking;

    private void Update()
    {
        if (imageActive)
        {
            if (shrinking)
            {
                curveTime -= Time.deltaTime / currentDuration;

                // Because the Lerp still runs from start to final, walking the curve backward
                // moves alpha and scale from the values at the curve's end back toward the start
                // values.
                afterimageSpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(afterimageSpriteRenderer.color, Mathf.Lerp(currentStartColor.a, currentFinalAlpha, expandCurve.Evaluate(curveTime)));

                transform.localScale = Vector2.one * Mathf.Lerp(currentStartScale, currentLastScale, expandCurve.Evaluate(curveTime));

                // Shrinking ends once curveTime has walked back to the curve's first key.
                if (curveTime <= expandCurve.keys[0].time)
                {
                    imageActive = false;
                    ReturnToBossRedPool();
                    return;
                }
            }
            else
            {
                curveTime += Time.deltaTime / currentDuration;

                afterimageSpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(afterimageSpriteRenderer.color, Mathf.Lerp(currentStartColor.a, currentFinalAlpha, expandCurve.Evaluate(curveTime)));

                transform.localScale = Vector2.one * Mathf.Lerp(currentStartScale, currentLastScale, expandCurve.Evaluate(curveTime));

                // The forward run ends on alpha, not on time. When the start alpha is above
                // finalAlpha, it stops only once the curve's value reaches 1 or more, since Lerp
                // clamps there.
                if (afterimageSpriteRenderer.color.a <= currentFinalAlpha)
                {
                    imageActive = false;
                    ReturnToBossRedPool();
                }
            }
        }
    }

    public void ExpandingAfterimage(SpriteRenderer spriteRendererToCopy, Color startColor, 
                                    float finalAlpha, float startScale, float finalScale, float duration)
    {
        afterimageSpriteRenderer.sprite = spriteRendererToCopy.sprite;
        afterimageSpriteRenderer.flipX = spriteRendererToCopy.flipX;
        curveTime = 0;
        currentStartScale = startScale;
        currentLastScale = finalScale;
        currentDuration = duration;
        currentStartColor = startColor;
        currentFinalAlpha = finalAlpha;
        imageActive = true;
        shrinking = false;
        afterimageSpriteRenderer.color = startColor;
        transform.localScale = Vector2.one * startScale;
    }

    public void ShrinkingAfterimage(Sprite sprite, Color startColor, float finalAlpha, float startScale, float finalScale, float duration)
    {
        afterimageSpriteRenderer.sprite = sprite;
        curveTime = expandCurve.keys[expandCurve.keys.Length - 1].time;
        currentStartScale = startScale;
        currentLastScale = finalScale;
        currentDuration = duration;
        currentStartColor = startColor;
        currentFinalAlpha = finalAlpha;
        imageActive = true;
        shrinking = true;
        afterimageSpriteRenderer.color = startColor;
        transform.localScale = Vector2.one * startScale;
    }

    public void ReturnToBossRedPool()
    {
        if (gameObject != null)
        {
            BossRed.firstBossRed.ReturnObjectToPool(gameObject);
        }
    }
}
