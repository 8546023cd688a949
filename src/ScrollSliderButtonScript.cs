/*
 * Draws a stepped slider. The integer value of a functional Slider indexes two lookup arrays, one
 * for the fill amount and one for the handle's position between two marker transforms. Selection
 * swaps colors and the handle sprite and shows or hides the fill.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ScrollSliderButtonScript : MonoBehaviour
{
    [Header("Title elements")]
    [SerializeField] private Image titleBackgroundImage;

    [Header("Visual slider elements")]
    [SerializeField] private Image fillImage;
    [SerializeField] private Image fillBackgroundImage;
    [SerializeField] private Image handleImage;
    [SerializeField] private RectTransform handleRectTransform;

    [SerializeField] private Slider functionalSlider;
    [SerializeField] private float[] visualFillAmountArray;
    [SerializeField] private float[] handlePositionsArray;

    [SerializeField] private RectTransform fillMin;
    [SerializeField] private RectTransform fillMax;

    [Header("Colors")]
    [SerializeField] private Color titleBackGroundSelectedColor;
    [SerializeField] private Color titleBackGroundNotSelectedColor;

    [SerializeField] private Color visualSliderElementsSelectedColor;
    [SerializeField] private Color visualSliderElementsNotSelectedColor;
    [SerializeField] private Sprite handleNotSelectedSprite;
    [SerializeField] private Sprite handleSelectedSprite;

    private void OnEnable()
    {
        UpdateVisualSliderValues();
        // Values are refreshed before the deselected look is applied.
        ButtonDeselected();
    }

    public void UpdateVisualSliderValues()
    {
        // The slider value is truncated to an int and used as an index into both arrays, so each
        // array needs an entry for every whole value up to maxValue.
        float powerOfTwoValue = visualFillAmountArray[(int)functionalSlider.value];

        fillImage.fillAmount = powerOfTwoValue;

        // Handle x is interpolated between the fillMin and fillMax world positions: with markers
        // at 100 and 300 and an entry of 0.25, the handle goes to 150. Lerp clamps the entry to
        // 0–1, and y and z are kept.
        float handle_pos_x = Mathf.Lerp(fillMin.position.x, fillMax.position.x, handlePositionsArray[(int)functionalSlider.value]);

        handleRectTransform.position = new Vector3(handle_pos_x, handleRectTransform.position.y, handleRectTransform.position.z);
    }

    public void ButtonSelected()
    {
        fillBackgroundImage.color = visualSliderElementsSelectedColor;
        fillImage.enabled = true;
        handleImage.sprite = handleSelectedSprite;

        titleBackgroundImage.color = titleBackGroundSelectedColor;
    }

    public void ButtonDeselected()
    {
        fillBackgroundImage.color = visualSliderElementsNotSelectedColor;
        // When deselected, the fill is hidden entirely rather than recolored.
        fillImage.enabled = false;
        handleImage.sprite = handleNotSelectedSprite;

        titleBackgroundImage.color = titleBackGroundNotSelectedColor;
    }
}
