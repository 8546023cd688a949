/*
 * Resizes a sprite box to a TMP text's rendered size plus padding, never below the minimum size.
 * It then shifts the box left by half the text rect's width plus an offset, and only recomputes
 * when the measured size changes.
 */
using TMPro;
using UnityEngine;

public class FitTextToBoxScript : MonoBehaviour
{
    [SerializeField]
    private TMP_Text text;
    [SerializeField]
    private SpriteRenderer textBoxSpriteRenderer;
    [SerializeField]
    private bool shouldFitAutomatically;
    [SerializeField]
    private float minimumBoxSizeX;
    [SerializeField]
    private float minimumBoxSizeY;
    [SerializeField]
    private Vector2 paddingVector = new Vector2(0f, 0f);
    [SerializeField]
    private Vector2 textOffset = new Vector2(0f, 0f);

    private Vector2 textSize;
    private Vector2 lastTextSize;

    private void Update()
    {
        if (shouldFitAutomatically)
        {
            AdjustIconSizeToFitText();
        }
    }

    public void AdjustIconSizeToFitText()
    {
        if ((text != null) && (textBoxSpriteRenderer != null))
        {
            textSize = text.GetRenderedValues(true);

            // Compares raw sizes stored before padding, so a change under 0.01 on both axes leaves
            // the box as it is.
            if (Mathf.Abs(lastTextSize.x - textSize.x) > 0.01f || Mathf.Abs(lastTextSize.y - textSize.y) > 0.01f)
            {
                lastTextSize = textSize;

                // Example: rendered 3.2×1 with padding (0.5, 0.3) and minimum (2, 1.5) gives a box
                // of 3.7×1.5.
                textSize.Set(Mathf.Clamp(textSize.x + paddingVector.x, minimumBoxSizeX, float.MaxValue), Mathf.Clamp(textSize.y + paddingVector.y, minimumBoxSizeY, float.MaxValue));

                textBoxSpriteRenderer.size = textSize;

                // With a rect width of 4 and offset (0.2, 0.1), the box sits at (-2.2, 0.1).
                textBoxSpriteRenderer.transform.localPosition = new Vector3(((text.rectTransform.rect.width / 2f) + textOffset.x) * -1f, textOffset.y);
            }
        }
    }
}
