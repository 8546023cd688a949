/*
 * Cycles the game's language through LocalizationData's list, saves the choice to persistent data
 * and refreshes every active TextLocalizationScript. It switches the main TextMeshPro font's
 * fallback to a Japanese, Chinese or Russian font as needed. The credits menu loads all three
 * fallbacks at once, and leaving it forces the normal fallback to be rebuilt.
 * UpdateCurrentLanguageIndex must run before SetPreviousLanguage or SetNextLanguage, because it
 * fills languageArray.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static DataSingleton;

public class LanguageScript : MonoBehaviour
{
    public const string English = "en";
    public const string Brazilian_Portuguese = "pt-br";
    public const string Japanese = "ja";
    public const string Chinese_Simplified = "zh";
    public const string Chinese_Traditional = "zh-tw";
    public const string Spanish = "es";
    public const string Russian = "ru";
    public const string French = "fr";
    private string[] languageArray;
    private int currentIndex;

    [SerializeField]
    private TMP_FontAsset scrollsMainFont;
    [SerializeField]
    private TMP_FontAsset scrollsJapaneseFallbackFont;
    [SerializeField]
    private TMP_FontAsset scrollsChineseFallbackFont;
    [SerializeField]
    private TMP_FontAsset scrollsRussianFallbackFont;

    /// <summary>
    /// Tracks which fallback is in the table, so UpdateAllTexts rewrites the table only on a
    /// change. Holding the main font makes the next call rewrite it, because no branch picks the
    /// main font unless a fallback field holds that same asset.
    /// </summary>
    private TMP_FontAsset fallbackAsset;
    private void Awake()
    {
        fallbackAsset = scrollsMainFont;
    }
    public void UpdateCurrentLanguageIndex()
    {
        languageArray = LocalizationData.ReturnAllLanguagesArray();
        currentIndex = 0;
        // If the current language is absent, the index stays 0.
        for (int i = 0; i < languageArray.Length; i++)
        {
            if (CurrentLanguage == languageArray[i])
            {
                currentIndex = i;
            }
        }
    }
    public void EnteredCreditsMenu()
    {
        scrollsMainFont.fallbackFontAssetTable.Clear();
        // Loads all three fallbacks, which TextMeshPro searches in list order. fallbackAsset is
        // left unchanged here.
        scrollsMainFont.fallbackFontAssetTable.Add(scrollsRussianFallbackFont);
        scrollsMainFont.fallbackFontAssetTable.Add(scrollsChineseFallbackFont);
        scrollsMainFont.fallbackFontAssetTable.Add(scrollsJapaneseFallbackFont);
    }

    public void ExitedCreditsMenu()
    {
        // Resetting the tracker to the main font forces UpdateAllTexts to rebuild the table that
        // EnteredCreditsMenu overwrote.
        fallbackAsset = scrollsMainFont;
        UpdateAllTexts();
    }

    public void UpdateAllTexts()
    {
        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["currentLanguage"] = CurrentLanguage;
        TMP_FontAsset targetFallbackAsset = null;
        if (CurrentLanguage == Japanese)
        {
            targetFallbackAsset = scrollsJapaneseFallbackFont;
        }
        else if (CurrentLanguage == Chinese_Simplified || CurrentLanguage == Chinese_Traditional)
        {
            targetFallbackAsset = scrollsChineseFallbackFont;
        }
        else if (CurrentLanguage == Russian)
        {
            targetFallbackAsset = scrollsRussianFallbackFont;
        }
        // Languages without a special script get null, which empties the fallback table.
        if (targetFallbackAsset != fallbackAsset)
        {
            scrollsMainFont.fallbackFontAssetTable.Clear();
            if (targetFallbackAsset != null)
            {
                scrollsMainFont.fallbackFontAssetTable.Add(targetFallbackAsset);
            }
            fallbackAsset = targetFallbackAsset;
        }

        // FindObjectsOfType returns only active components, so only those are refreshed here.
        TextLocalizationScript[] textLocalizationScriptsArray = FindObjectsOfType<TextLocalizationScript>();
        for (int i = 0; i < textLocalizationScriptsArray.Length; i++)
        {
            textLocalizationScriptsArray[i].UpdateText();
        }
    }

    public void SetPreviousLanguage()
    {
        // Wraps around: with eight languages, previous from index 0 goes to 7, and next from 7
        // goes to 0.
        if (currentIndex == 0)
        {
            currentIndex = languageArray.Length - 1;
        }
        else
        {
            currentIndex--;
        }
        DataSingleton.CurrentLanguage = languageArray[currentIndex];
        UpdateAllTexts();
    }
    public void SetNextLanguage()
    {
        if (currentIndex < languageArray.Length - 1)
        {
            currentIndex++;
        }
        else
        {
            currentIndex = 0;
        }
        DataSingleton.CurrentLanguage = languageArray[currentIndex];
        UpdateAllTexts();
    }
    public void CallDeselectButtonCoroutine(Button button)
    {
        StartCoroutine(DeselectButton(button));
    }

    /// <summary>
    /// Waits for the end of the frame, clears the EventSystem selection and then selects the button
    /// again, so it gets a fresh selection rather than staying the current one.
    /// </summary>
    public IEnumerator DeselectButton(Button button)
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
        button.Select();
    }
}
