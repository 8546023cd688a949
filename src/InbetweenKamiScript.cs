/*
 * Fills a main or a secondary text line and starts its FadeTextScript. The main line uses the
 * inspector's color, while the secondary line takes its color from the caller.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class InbetweenKamiScript : MonoBehaviour
{
    [SerializeField] FadeTextScript mainTextObj;
    [SerializeField] TMP_Text mainText;
    [SerializeField] Color mainTextColor;
    [SerializeField] FadeTextScript secondaryTextObj;
    [SerializeField] TMP_Text secondaryText;
    public static bool firstInbetweenKamiAlreadySpawned;

    public void ActivateMainTextBox(string text)
    {
        mainText.text = text;
        mainText.color = mainTextColor;
        mainTextObj.ActivateObj();
    }

    public void ActivateSecondaryTextBox(string text, Color textColor)
    {
        secondaryText.text = text;
        secondaryText.color = textColor;
        secondaryTextObj.ActivateObj();
    }
}
