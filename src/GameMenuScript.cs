/*
 * Drives an options menu with four cycling settings: clock display, skip intro, screen shake
 * strength and controller rumble strength. OnEnable turns the current values in GameMaster and
 * DataSingleton into one array index per setting, then builds every label through
 * TextLocalizationScript. The previous/next methods change only these indices and their labels,
 * and they raise OptionsMenuSaveHandler's pending flag. Only ApplyChanges, or a single Apply
 * method, writes the indices back to the runtime values and stores them as strings in the
 * persistent game data dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class GameMenuScript : MonoBehaviour
{
    [SerializeField] private TMP_Text displayClockText;

    [SerializeField] private TMP_Text screenShakeIntensityText;
    [SerializeField] private TMP_Text controllerShakeIntensityText;
    [SerializeField] private TMP_Text skipIntroText;

    /// <summary>
    /// Each array holds the localization keys for one setting, in index order. The Apply methods
    /// and OnEnable depend on that order: for the shake arrays, index 0 means 1.0, index 1 means
    /// 0.5 and index 2 means 0.
    /// </summary>
    private string[] targetDisplayClock = { "hidden-key", "visible-key" };
    private string[] targetScreenShakeIntensity = { "default-key", "half-key", "disable-key" };
    private string[] targetControllerShakeIntensity = { "default-key", "half-key", "disable-key" };
    private string[] targetSkipIntro = { "no-key", "yes-key" };

    /// <summary>
    /// These are the pending choices the menu shows. They reach the game only when an Apply method
    /// runs.
    /// </summary>
    private int currentDisplayClockIndex;
    private int currentScreenShakeIntensityIndex;
    private int currentControllerShakeIntensityIndex;
    private int currentSkipIntroIndex;


    /// <summary>
    /// Rebuilds the indices from live state each time the menu is enabled, so choices that were
    /// never applied are dropped.
    /// </summary>
    private void OnEnable()
    {
        if (!GameMaster.ShouldDisplayClock)
        {
            currentDisplayClockIndex = 0;
        }
        else
        {
            currentDisplayClockIndex = 1;
        }

        if (!GameMaster.ShouldSkipIntro)
        {
            currentSkipIntroIndex = 0;
        }
        else
        {
            currentSkipIntroIndex = 1;
        }

        // The comparisons are exact float matches. Any multiplier other than exactly 0 or 0.5
        // shows as index 0; for example, 0.75 displays as the default and becomes 1.0 if it is
        // applied.
        if (DataSingleton.ScreenShakeIntensityMultiplier == 0.0f)
        {
            currentScreenShakeIntensityIndex = 2;
        }
        else if (DataSingleton.ScreenShakeIntensityMultiplier == 0.5f)
        {
            currentScreenShakeIntensityIndex = 1;
        }
        else
        {
            currentScreenShakeIntensityIndex = 0;
        }

        if (DataSingleton.GamepadRumbleIntensityMultiplier == 0.0f)
        {
            currentControllerShakeIntensityIndex = 2;
        }
        else if (DataSingleton.GamepadRumbleIntensityMultiplier == 0.5f)
        {
            currentControllerShakeIntensityIndex = 1;
        }
        else
        {
            currentControllerShakeIntensityIndex = 0;
        }

        // FindObjectOfType returns null when no LanguageScript is loaded, and then this call
        // throws before the labels are built.
        FindObjectOfType<LanguageScript>().UpdateCurrentLanguageIndex();
        UpdateAllTexts();
    }

    /// <summary>
    /// Rebuilds all four labels from the current indices without changing any setting, so it can be
    /// called again after the language changes.
    /// </summary>
    public void UpdateAllTexts()
    {
        SetDisplayClockText(currentDisplayClockIndex);
        SetScreenShakeIntensityText(currentScreenShakeIntensityIndex);
        SetControllerShakeIntensityText(currentControllerShakeIntensityIndex);
        SetSkipIntroText(currentSkipIntroIndex);
    }

    /// <summary>
    /// The index must lie inside the matching key array (0–1 here, 0–2 for the shake setters); any
    /// other value throws IndexOutOfRangeException.
    /// </summary>
    public void SetDisplayClockText(int index)
    {
        displayClockText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetDisplayClock[index]);
    }

    public void SetScreenShakeIntensityText(int index)
    {
        screenShakeIntensityText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetScreenShakeIntensity[index]);
    }

    public void SetControllerShakeIntensityText(int index)
    {
        controllerShakeIntensityText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetControllerShakeIntensity[index]);
    }

    public void SetSkipIntroText(int index)
    {
        skipIntroText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetSkipIntro[index]);
    }


    /// <summary>
    /// The four Apply calls touch separate values and keys, so their order does not change the
    /// result. Nothing in this class writes the dictionary to storage.
    /// </summary>
    public void ApplyChanges()
    {
        ApplyDisplayClock();
        ApplyScreenShakeIntensity();
        ApplySkipIntro();
        ApplyControllerShakeIntensity();
    }

    public void ApplySkipIntro()
    {
        if (currentSkipIntroIndex == 0)
        {
            GameMaster.ShouldSkipIntro = false;
        }
        else
        {
            GameMaster.ShouldSkipIntro = true;
        }

        // The index is stored as the string "0" or "1", not as a bool.
        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["skipIntro"] = currentSkipIntroIndex.ToString();
    }

    public void ApplyDisplayClock()
    {
        if (currentDisplayClockIndex == 0)
        {
            GameMaster.ShouldDisplayClock = false;
        }
        else
        {
            GameMaster.ShouldDisplayClock = true;
        }
        // string.Contains is case-sensitive here, so only scene names containing "Menu" exactly
        // skip the clock alpha refresh.
        if (!SceneManager.GetActiveScene().name.Contains("Menu"))
        {
            GameMaster.UpdateClockAlphaValue();
        }
        
        

        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["displayClock"] = currentDisplayClockIndex.ToString();
    }

    public void ApplyControllerShakeIntensity()
    {
        // This is the reverse of the OnEnable mapping: index 2 gives 0, index 1 gives 0.5 and
        // anything else gives 1.0.
        if (currentControllerShakeIntensityIndex == 2)
        {
            DataSingleton.GamepadRumbleIntensityMultiplier = 0.0f;
        }
        else if (currentControllerShakeIntensityIndex == 1)
        {
            DataSingleton.GamepadRumbleIntensityMultiplier = 0.5f;
        }
        else
        {
            DataSingleton.GamepadRumbleIntensityMultiplier = 1.0f;
        }

        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["controllerShakeIntensity"] = currentControllerShakeIntensityIndex.ToString();
    }

    public void ApplyScreenShakeIntensity()
    {
        if (currentScreenShakeIntensityIndex == 2)
        {
            DataSingleton.ScreenShakeIntensityMultiplier = 0.0f;
        }
        else if (currentScreenShakeIntensityIndex == 1)
        {
            DataSingleton.ScreenShakeIntensityMultiplier = 0.5f;
        }
        else
        {
            DataSingleton.ScreenShakeIntensityMultiplier = 1.0f;
        }

        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["screenShakeIntensity"] = currentScreenShakeIntensityIndex.ToString();
    }

    /// <summary>
    /// All eight step methods follow the same pattern. They mark changes as pending, step the index
    /// with wrap-around and refresh only that setting's label; the game value stays unchanged until
    /// an Apply method runs.
    /// </summary>
    public void SetPreviousDisplayClock()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentDisplayClockIndex = GetPreviousWrappedIndex(targetDisplayClock, currentDisplayClockIndex);
        SetDisplayClockText(currentDisplayClockIndex);
    }

    public void SetNextDisplayClock()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentDisplayClockIndex = GetNextWrappedIndex(targetDisplayClock, currentDisplayClockIndex);
        SetDisplayClockText(currentDisplayClockIndex);
    }

    public void SetPreviousScreenShakeIntensity()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentScreenShakeIntensityIndex = GetPreviousWrappedIndex(targetScreenShakeIntensity, currentScreenShakeIntensityIndex);
        SetScreenShakeIntensityText(currentScreenShakeIntensityIndex);
    }

    public void SetNextScreenShakeIntensity()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentScreenShakeIntensityIndex = GetNextWrappedIndex(targetScreenShakeIntensity, currentScreenShakeIntensityIndex);
        SetScreenShakeIntensityText(currentScreenShakeIntensityIndex);
    }

    public void SetPreviousControllerShakeIntensity()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentControllerShakeIntensityIndex = GetPreviousWrappedIndex(targetControllerShakeIntensity, currentControllerShakeIntensityIndex);
        SetControllerShakeIntensityText(currentControllerShakeIntensityIndex);
    }

    public void SetNextControllerShakeIntensity()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentControllerShakeIntensityIndex = GetNextWrappedIndex(targetControllerShakeIntensity, currentControllerShakeIntensityIndex);
        SetControllerShakeIntensityText(currentControllerShakeIntensityIndex);
    }

    public void SetPreviousSkipIntro()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentSkipIntroIndex = GetPreviousWrappedIndex(targetSkipIntro, currentSkipIntroIndex);
        SetSkipIntroText(currentSkipIntroIndex);
    }

    public void SetNextSkipIntro()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentSkipIntroIndex = GetNextWrappedIndex(targetSkipIntro, currentSkipIntroIndex);
        SetSkipIntroText(currentSkipIntroIndex);
    }


    /// <summary>
    /// Moves forward with wrap-around. With 3 entries, index 2 becomes (2+1)%3 = 0. An empty list
    /// returns 0.
    /// </summary>
    private int GetNextWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1)
        {
            return 0;
        }


        return ((currentIndex + 1) % collection.Count);
    }

    /// <summary>
    /// Moves backward with wrap-around. With 3 entries, index 0 becomes Count-1 = 2 and index 2
    /// becomes 1. An empty list returns 0.
    /// </summary>
    private int GetPreviousWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1)
        {
            return 0;
        }

        if (currentIndex - 1 < 0)
        {
            return (collection.Count - 1);
        }
        return ((currentIndex - 1) % collection.Count);
    }

    /// <summary>
    /// The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
    /// destroyed before the end of the frame.
    /// </summary>
    public void CallDeselectButtonCoroutine(Button button)
    {
        StartCoroutine(DeselectButton(button));
    }
    public IEnumerator DeselectButton(Button button)
    {
        // Waits until the frame has finished. Clearing the selection first makes the following
        // Select a real change, so the event system sends fresh deselect and select events even
        // when the button was already selected.
        yield return new WaitForEndOfFrame();

        EventSystem.current.SetSelectedGameObject(null);
        button.Select();
    }
}
