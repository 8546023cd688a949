/*
 * Drives the video options menu. On enable it reads the live screen mode, resolution, framerate
 * cap and vsync into indices, and UpdateAllTexts shows those indices as labels. The Previous/Next
 * methods step an index with wrap-around and tell OptionsMenuSaveHandler that changes are pending.
 * Nothing reaches the display until ApplyChanges sets resolution and mode, then the framerate cap,
 * then vsync, saving the last two into persistent game data. Outside exclusive fullscreen the menu
 * hides its last button, locks the framerate control and forces vsync on when applied.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoMenuScript : MonoBehaviour
{
    [SerializeField] private RectTransform[] buttonRectTransformArray;
    [SerializeField] private Button videoMenuButtonAboveVsync;
    [SerializeField] private Button videoMenuButtonBelowVsync;
    [SerializeField] private Button vsyncButton;
    [SerializeField] private ScrollCompositeButtonScript framerateCompositeButton;
    [SerializeField] private TMP_Text resolutionText;
    [SerializeField] private TMP_Text framerateText;
    [SerializeField] private TMP_Text screenModeText;
    [SerializeField] private TMP_Text vSyncText;

    /// <summary>
    /// Holds the resolutions the display supports, filtered to 16:9 or 16:10 with one entry per
    /// width and height; currentResolutionIndex indexes into this array.
    /// </summary>
    private Resolution[] resolutionsNoRefresh;
    private int currentResolutionIndex;
    private int currentScreenModeIndex;
    private int currentFramerateIndex;
    private int currentVSyncIndex;

    /// <summary>
    /// Each value matches a position in targetScreenModes, so the enum cast to int serves directly
    /// as a label index.
    /// </summary>
    private enum screenModes
    {
        Exclusive_Fullscreen,
        Borderless_Window,
        Windowed
    }


    private string[] targetScreenModes = new string[] { "fullscreen-key", "borderless window-key", "windowed-key"};
    /// <summary>
    /// The value -1 is shown with the unlimited label in SetFramerateText.
    /// </summary>
    private int[] targetFrameratesValues = new int[] {-1, 30, 60, 120, 144};

    /// <summary>
    /// Disabled is 0 and Enabled is 1; ApplyVSync writes these straight into
    /// QualitySettings.vSyncCount.
    /// </summary>
    private enum vSyncStates
    {
        Disabled,
        Enabled,
    }

    private string[] targetVSync = new string[] { "disable-key", "enable-key" };

    private void OnEnable()
    {
        #region Translating Resolution and Screen Modes to Strings

        // Any mode other than the two fullscreen modes, such as MaximizedWindow, is shown as
        // windowed.
        if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
        {
            currentScreenModeIndex = (int)screenModes.Exclusive_Fullscreen;
        }
        else if(Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
        {
            currentScreenModeIndex = (int)screenModes.Borderless_Window;
        }
        else
        {
            currentScreenModeIndex = (int)screenModes.Windowed;
        }

        // Get current resolutions with support for 16:9 and 16:10
        Resolution[] resolutionsTemp = Screen.resolutions;
        List<Resolution> filteredResolutions = new List<Resolution>();
        float targetAspectRatio = 16f / 9f;         // 16:9
        float secondaryAspectRatio = 1.6f;          // 16:10
        float tolerance = 0.01f;                    // Small floating-point error

        foreach (var res in resolutionsTemp)
        {
            // Example: 1920x1080 gives 1.777…, within 0.01 of 16:9; 1280x800 gives exactly 1.6;
            // 1280x1024 gives 1.25 and is dropped.
            float resAspect = (float)res.width / res.height;

            // Include if it matches either 16:9 or 16:10 within tolerance
            if (Mathf.Abs(resAspect - targetAspectRatio) < tolerance || Mathf.Abs(resAspect - secondaryAspectRatio) < tolerance)
            {
                filteredResolutions.Add(res);
            }
        }

        // If no 16:9 or 16:10 mode is reported, every reported resolution is kept, so other screen
        // shapes still get a list.
        if (filteredResolutions.Count == 0) filteredResolutions.AddRange(resolutionsTemp);

        resolutionsNoRefresh = RemoveDuplicatesKeepHighestRefresh(filteredResolutions.ToArray());

        #endregion

        #region Translating Framerate to Strings

        // This must run after resolutionsNoRefresh is built, because it searches that array.
        currentResolutionIndex = ReturnCurrentResolutionIndex();


        // If the stored framerate matches no entry, currentFramerateIndex keeps its previous
        // value, which is 0 on the first enable.
        for (int i = 0; i < targetFrameratesValues.Length; i++)
        {
            if (GameMaster.FramerateInGame == targetFrameratesValues[i])
            {
                currentFramerateIndex = i;
            }
        }
        #endregion

        #region SettingVsync
        // Any nonzero vSyncCount, such as 2, is shown as Enabled.
        if (QualitySettings.vSyncCount == 0)
        {
            currentVSyncIndex = (int)vSyncStates.Disabled;
        }
        else
        {
            currentVSyncIndex = (int)vSyncStates.Enabled;
        }
        #endregion

        UpdateAllTexts();
    }

    public void UpdateAllTexts()
    {
        SetScreenModeText(currentScreenModeIndex);
        SetResolutionText(); 
        SetVSyncText(currentVSyncIndex);
        SetFramerateText(currentFramerateIndex);
    }

    public void SetResolutionText()
    {
        // Only width and height are shown here; the refresh rate appears in the framerate label.
        resolutionText.text = resolutionsNoRefresh[currentResolutionIndex].width.ToString() + "x" + resolutionsNoRefresh[currentResolutionIndex].height.ToString();
    }

    public void SetScreenModeText(int index)
    {
        // The label uses the index parameter, but the layout below uses the currentScreenModeIndex
        // field.
        screenModeText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetScreenModes[index]);

        float targetYPos;
        // In exclusive fullscreen every button is shown, stacked downward from y = 150 in steps of
        // 100 (150, 50, −50, …). Otherwise the last button is hidden and the rest start at y =
        // 100. This keeps the column's midpoint at the same height with one fewer row.
        if (currentScreenModeIndex == (int)screenModes.Exclusive_Fullscreen)
        {
            targetYPos = 150;
            buttonRectTransformArray[buttonRectTransformArray.Length - 1].gameObject.SetActive(true);
            for (int i = 0; i < buttonRectTransformArray.Length; i++)
            {
                buttonRectTransformArray[i].localPosition = new Vector3(buttonRectTransformArray[i].localPosition.x, targetYPos, buttonRectTransformArray[i].localPosition.z);
                targetYPos -= 100;
            }
        }
        else
        {
            targetYPos = 100;
            buttonRectTransformArray[buttonRectTransformArray.Length - 1].gameObject.SetActive(false);
            for (int i = 0; i < buttonRectTransformArray.Length - 1; i++)
            {
                buttonRectTransformArray[i].localPosition = new Vector3(buttonRectTransformArray[i].localPosition.x, targetYPos, buttonRectTransformArray[i].localPosition.z);
                targetYPos -= 100;
            }
        }
    }

    public void SetFramerateText(int index)
    {
        // A framerate can only be chosen in exclusive fullscreen with vsync off. Otherwise the
        // label shows the selected resolution's refresh rate, truncated to an integer (59.94 Hz
        // shows as 59 FPS), and the control is locked.
        if(currentScreenModeIndex == (int)screenModes.Exclusive_Fullscreen)
        {
            if(currentVSyncIndex == (int)vSyncStates.Enabled)
            {
                framerateText.text = ((int)resolutionsNoRefresh[currentResolutionIndex].refreshRateRatio.value).ToString() + " FPS";
                framerateCompositeButton.SetLocked();
            }
            else
            {
                if (targetFrameratesValues[currentFramerateIndex] == -1)
                {
                    framerateText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage("unlimited-key");
                }
                else
                {
                    framerateText.text = targetFrameratesValues[currentFramerateIndex].ToString() + " FPS";
                }
                framerateCompositeButton.SetUnlocked();
            }
        }
        else
        {
            framerateText.text = ((int)resolutionsNoRefresh[currentResolutionIndex].refreshRateRatio.value).ToString() + " FPS";
            framerateCompositeButton.SetLocked();
        }
    }

    public void SetVSyncText(int index)
    {
        vSyncText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(targetVSync[index]);
    }

    private void SwitchResolutionDueToRefreshRate(int before, int after)
    {
    }

    /// <summary>
    /// Returns the index of the entry whose size equals Screen.width by Screen.height. If there is
    /// no match it returns the last entry, or 0 when the array is empty.
    /// </summary>
    public int ReturnCurrentResolutionIndex()
    {
        int currResWidth = Screen.width;
        int currResHeight = Screen.height;

        // Loop through the supported resolutions
        for (int i = 0; i < resolutionsNoRefresh.Length; i++)
        {
            Resolution res = resolutionsNoRefresh[i];

            // Check if the resolution matches the current Screen resolution
            if (res.width == currResWidth && res.height == currResHeight)
            {
                return i;
            }
        }

        // If no match is found, return the last supported resolution index
        return Mathf.Clamp(resolutionsNoRefresh.Length - 1, 0, int.MaxValue);
    }

    public void ApplyCurrentResolutionAndScreenMode()
    {
        if(currentScreenModeIndex == (int)screenModes.Exclusive_Fullscreen)
        {
            // The refresh rate passed here is the highest one RemoveDuplicatesKeepHighestRefresh
            // kept for this size.
            Screen.SetResolution(resolutionsNoRefresh[currentResolutionIndex].width, resolutionsNoRefresh[currentResolutionIndex].height, FullScreenMode.ExclusiveFullScreen, resolutionsNoRefresh[currentResolutionIndex].refreshRateRatio);
        }
        else if(currentScreenModeIndex == (int)screenModes.Borderless_Window)
        {
            Screen.SetResolution(resolutionsNoRefresh[currentResolutionIndex].width, resolutionsNoRefresh[currentResolutionIndex].height, FullScreenMode.FullScreenWindow, resolutionsNoRefresh[currentResolutionIndex].refreshRateRatio);
        }
        else
        {
            Screen.SetResolution(resolutionsNoRefresh[currentResolutionIndex].width, resolutionsNoRefresh[currentResolutionIndex].height, FullScreenMode.Windowed, resolutionsNoRefresh[currentResolutionIndex].refreshRateRatio);
        }
        // The coroutine is started on this component, so it stops if this menu's object is
        // deactivated before it finishes.
        StartCoroutine(GameMaster.gameMasterStaticRef.CorrectAspectRatioCoroutine());
    }

    public void ApplyFramerate()
    {
        // The save data stores the index, not the framerate; for example, 60 FPS is saved as "2".
        GameMaster.FramerateInGame = targetFrameratesValues[currentFramerateIndex];
        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["targetFramerate"] = currentFramerateIndex.ToString();
        // UpdateActualFramerate is only called when the scene at build index 0 is not loaded.
        if (!SceneManager.GetSceneByBuildIndex(0).isLoaded)
        {
            FindObjectOfType<GameMaster>().UpdateActualFramerate();
        }
    }

    public void ApplyVSync()
    {
        // Outside exclusive fullscreen, vsync is forced on whatever the selection. The index
        // itself is changed, so the saved value and later labels follow it.
        if(currentScreenModeIndex != (int)screenModes.Exclusive_Fullscreen)
        {
            currentVSyncIndex = (int)vSyncStates.Enabled;
        }

        // The state index (0 or 1) doubles as the vSyncCount value.
        QualitySettings.vSyncCount = currentVSyncIndex;
        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["vSyncCount"] = currentVSyncIndex.ToString();
        
    }

    public void ApplyChanges()
    {
        // ApplyVSync runs last and may change currentVSyncIndex; the labels are not refreshed
        // here.
        ApplyCurrentResolutionAndScreenMode();
        ApplyFramerate();
        ApplyVSync();
    }

    /// <summary>
    /// Example: with 5 entries, index 4 wraps to 0. An empty collection gives 0.
    /// </summary>
    private int GetNextWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1) return 0;
        return (currentIndex + 1) % collection.Count;
    }

    /// <summary>
    /// Example: with 3 entries, index 0 wraps to 2 and index 2 gives 1. An empty collection gives
    /// 0.
    /// </summary>
    private int GetPreviousWrappedIndex<T>(IList<T> collection, int currentIndex)
    {
        if (collection.Count < 1) return 0;
        currentIndex -= 1;
        if (currentIndex < 0)
        {
            return collection.Count - 1;
        }
        else
        {
            return (currentIndex) % collection.Count;
        }
    }

    public void SetPrevioustResolution()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentResolutionIndex = GetPreviousWrappedIndex(resolutionsNoRefresh, currentResolutionIndex);
        UpdateAllTexts();
    }

    public void SetNextResolution()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentResolutionIndex = GetNextWrappedIndex(resolutionsNoRefresh, currentResolutionIndex);
        UpdateAllTexts();
    }

    public void SetPreviousScreenMode()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        int before = currentScreenModeIndex;
        currentScreenModeIndex = GetPreviousWrappedIndex(targetScreenModes, currentScreenModeIndex);
        SwitchResolutionDueToRefreshRate(before, currentScreenModeIndex);
        UpdateAllTexts();
    }

    public void SetNextScreenMode()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        int before = currentScreenModeIndex;
        // UpdateAllTexts also re-lays out the buttons and relocks or unlocks the framerate control
        // for the new mode.
        currentScreenModeIndex = GetNextWrappedIndex(targetScreenModes, currentScreenModeIndex);            
        SwitchResolutionDueToRefreshRate(before, currentScreenModeIndex);
        UpdateAllTexts();
    }

    public void SetPreviousFramerate()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentFramerateIndex = GetPreviousWrappedIndex(targetFrameratesValues, currentFramerateIndex);
        UpdateAllTexts();
    }

    public void SetNextFramerate()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentFramerateIndex = GetNextWrappedIndex(targetFrameratesValues, currentFramerateIndex);
        UpdateAllTexts();
    }

    public void SetPreviousVSync()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentVSyncIndex = GetPreviousWrappedIndex(targetVSync, currentVSyncIndex);
        UpdateAllTexts();
    }

    public void SetNextVSync()
    {
        OptionsMenuSaveHandler.pendingChangesToSave = true;
        currentVSyncIndex = GetNextWrappedIndex(targetVSync, currentVSyncIndex);
        UpdateAllTexts();
    }

    /// <summary>
    /// Sets where selection lands when moving onto vsync from below. In exclusive fullscreen that
    /// is the vsync button; in other modes it is the button above vsync, so vsync is skipped.
    /// </summary>
    public void SelectVsyncFromBelow()
    {
        if (currentScreenModeIndex == (int)screenModes.Exclusive_Fullscreen)
        {
            CallDeselectButtonCoroutine(vsyncButton);
        }
        else
        {
            CallDeselectButtonCoroutine(videoMenuButtonAboveVsync);
        }
    }

    /// <summary>
    /// The mirror case for moving down onto vsync: in other modes, selection goes to the button
    /// below vsync.
    /// </summary>
    public void SelectVsyncFromAbove()
    {
        if (currentScreenModeIndex == (int)screenModes.Exclusive_Fullscreen)
        {
            CallDeselectButtonCoroutine(vsyncButton);
        }
        else
        {
            CallDeselectButtonCoroutine(videoMenuButtonBelowVsync);
        }
    }

    /// <summary>
    /// Merges entries that differ only in refresh rate, keyed by their "WxH" string. Example:
    /// 1920x1080 at 60 Hz and at 144 Hz become one 144 Hz entry. A null input returns null.
    /// </summary>
    public static Resolution[] RemoveDuplicatesKeepHighestRefresh(Resolution[] resolutions)
    {
        if (resolutions == null) return null;

        Dictionary<string, Resolution> unique = new Dictionary<string, Resolution>();

        foreach (var res in resolutions)
        {
            string key = res.width + "x" + res.height;

            // Add or replace if higher refresh rate
            if (!unique.ContainsKey(key) || res.refreshRateRatio.value > unique[key].refreshRateRatio.value)
            {
                unique[key] = res;
            }
        }

        List<Resolution> filtered = new List<Resolution>();
        foreach (var res in unique.Values)
        {
            filtered.Add(res);
        }
        return filtered.ToArray();
    }

    public void CallDeselectButtonCoroutine(Button button)
    {
        StartCoroutine(DeselectButton(button));
    }
    public IEnumerator DeselectButton(Button button)
    {
        // After waiting for the end of the frame, the selection is cleared before Select, so the
        // target button is selected afresh even if something was already selected.
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
        button.Select();
    }
}
