/*
 * Replaces a TMP_Text's authored text with its translation. The text typed into the component is
 * read at load and used as a key into LocalizationData.LOCALIZATION, a table indexed first by key
 * and then by language code. The entry for DataSingleton.CurrentLanguage is written back each time
 * the object is enabled. Static helpers give other scripts the same lookup, returning a
 * placeholder when the key, language or entry is missing. They can also pass the result through
 * VerticalTextScript to stack the characters one per line.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(TMP_Text))]
public class TextLocalizationScript : MonoBehaviour
{
    [SerializeField] private bool verticalText;
    [SerializeField] private bool disableIfLangIsJapanese;

    private string keyString;
    private TMP_Text text;
    private void Awake()
    {
        text = GetComponent<TMP_Text>();
        // The authored text is read once as the key. UpdateText overwrites text.text, so later
        // enables still look up the original key rather than the translated string.
        keyString = text.text;
    }

    private void OnEnable()
    {
        // In this case the text is only blanked; the component itself stays enabled.
        if (disableIfLangIsJapanese && DataSingleton.CurrentLanguage == "ja")
        {
            text.text = "";
            return;
        }
        UpdateText();
    }

    public void UpdateText()
    {
        // Unlike the static helpers, this path accepts an empty translation and shows it as blank
        // text.
        if (DataSingleton.CurrentLanguage != null && LocalizationData.LOCALIZATION.ContainsKey(keyString) && LocalizationData.LOCALIZATION[keyString].ContainsKey(DataSingleton.CurrentLanguage))
        {
            if (verticalText)
            {
                text.text = VerticalTextScript.StringToVerticalTextString(LocalizationData.LOCALIZATION[keyString][DataSingleton.CurrentLanguage]);
            }
            else
            {
                text.text = LocalizationData.LOCALIZATION[keyString][DataSingleton.CurrentLanguage];
            }
        }
        else
        {
            text.text = "[STRING NOT FOUND]";
        }
    }

    public IEnumerator NewInvoke(System.Action action, float Delay)
    {
        yield return new WaitForSecondsRealtime(Delay);
        action?.Invoke();
    }

    void CheckAndFixTextOverflow()
    {
        // Shrinks the font one point at a time, checking again after 0.05 s of real time, until
        // the rendered bounds fit the rect or the size is no longer above 1. Example: size 20
        // still overflowing after three checks ends at 17.
        if (text.bounds.size.y > text.rectTransform.rect.size.y || text.bounds.size.x > text.rectTransform.rect.size.x)
        {
            if(text.fontSize > 1)
            {
                float textSize = text.fontSize;
                text.fontSize = textSize - 1;
                StartCoroutine(NewInvoke(new Action(CheckAndFixTextOverflow), 0.05f));
            }
        }
    }

    public static string ReturnTargetKeyForCurrentLanguage(string targetKey)
    {
        string targetString = "[STRING NOT FOUND]";
        // An empty translation counts as missing, so the placeholder is returned instead of blank
        // text.
        if (LocalizationData.LOCALIZATION.ContainsKey(targetKey) && LocalizationData.LOCALIZATION[targetKey].ContainsKey(DataSingleton.CurrentLanguage) && LocalizationData.LOCALIZATION[targetKey][DataSingleton.CurrentLanguage] != "")
        {
            targetString = LocalizationData.LOCALIZATION[targetKey][DataSingleton.CurrentLanguage];
        }
        return targetString;
    }

    public static string ReturnTargetKeyForCurrentLanguage(string targetKey, bool verticalText)
    {
        // When the lookup fails, the placeholder is verticalised too.
        string targetString = ReturnTargetKeyForCurrentLanguage(targetKey);
        if(verticalText)
        {
            targetString = VerticalTextScript.StringToVerticalTextString(targetString);
        }
        return targetString;
    }

    public static string ReturnTargetKeyForTargetLanguage(string targetKey, string targetLanguage)
    {
        string targetString = "[STRING NOT FOUND]";
        if (LocalizationData.LOCALIZATION.ContainsKey(targetKey) && LocalizationData.LOCALIZATION[targetKey].ContainsKey(targetLanguage) && LocalizationData.LOCALIZATION[targetKey][targetLanguage] != "")
        {
            targetString = LocalizationData.LOCALIZATION[targetKey][targetLanguage];
        }
        return targetString;
    }
}
