/*
 * Switches a button's label between two inspector colours: the not-selected colour on Awake and
 * OnDeselect, and the selected colour on OnSelect. A missing label is ignored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonScript : MonoBehaviour
{
    [SerializeField]
    private TMP_Text buttonText;

    [SerializeField]
    private Color buttonTextColorSelected;
    [SerializeField]
    private Color buttonTextColorNotSelected;
    
    /// <summary>
    /// Buttons start in the idle colour until a selection callback arrives.
    /// </summary>
    private void Awake()
    {
        SetTextColorToNotSelected();
    }

    public void OnSelect()
    {
        SetTextColorToSelected();
    }
    public void OnDeselect()
    {
        SetTextColorToNotSelected();
    }

    private void SetTextColorToSelected()
    {
        if (buttonText != null)
        {
            Color targetColor = buttonTextColorSelected;
            buttonText.color = targetColor;
        }
    }
    private void SetTextColorToNotSelected()
    {
        if (buttonText != null)
        {
            Color targetColor = buttonTextColorNotSelected;
            buttonText.color = targetColor;
        }
    }
}
