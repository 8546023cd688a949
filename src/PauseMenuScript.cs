using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

/// <summary>
/// Handles the pause menu screen, and its buttons.
/// </summary>
public class PauseMenuScript : MonoBehaviour
{
    [SerializeField] GameObject pauseMenuNotUI; // Is not an UI. Has the pause menu that is non ui, and resides inside Level1's gameplayCamera.
    [SerializeField] public GameObject invisibleButtonObj;
    [SerializeField] public VideoPlayer videoPlayer; // Gets passed
    [SerializeField] public FadeTextScript videoPlayerFadeScript; // Gets passed
    [SerializeField] public FadeTextScript[] skillInputArray; // Set in the inspector.
    
    private GameMaster gameMaster;
    
    /// <summary>
    /// Called when the object becomes enabled and active.
    /// </summary>
    private void OnEnable()
    {
        // If there is any kami defeated activate the button meant to open the extra menu on the right, otherwise keep it deactivated.
        invisibleButtonObj.SetActive(DataSingleton.defeatedKamiList != null && DataSingleton.defeatedKamiList.Count > 0);
        // Activating the non-UI part of the pause menu.
        if (pauseMenuNotUI != null)
        {
            pauseMenuNotUI.SetActive(true);
            
            pauseMenuNotUI.GetComponentInChildren<PauseKnotScript>().SetSelectSkillsActiveState(invisibleButtonObj.activeSelf);
        }
    }

    private void Update()
    {
        // This was added to handle the problem of the video not playing when the menu activates.
        if (videoPlayer.gameObject.activeSelf && videoPlayer.isPrepared && videoPlayer.isPlaying == false)
        {
            videoPlayer.Play();
        }
    }

    /// <summary>
    /// Called when the behavior becomes disabled or inactive.
    /// </summary>
    private void OnDisable()
    {
        // Deactivating the non-UI part of the pause menu.
        if (pauseMenuNotUI != null)
        {
            pauseMenuNotUI.SetActive(false);
        }
        // Make sure none of the fade elements are active.
        DeactivateSelectionFadeElements();
    }
    
    public void DeactivateSelectionFadeElements()
    {
        /// Deactivating the fade element that might try to draw the top VFX and text.
        // Validate that any kami was selected, and that the data singleton is informed of enough kamis to fit the selected index.
        // Validate that there is enough entries in the switch array to fit the kami index.
        if (PauseKnotScript.selectedSkillIndex >= 0 && DataSingleton.defeatedKamiList.Count > PauseKnotScript.selectedSkillIndex && skillInputArray.Length > (int)DataSingleton.defeatedKamiList[PauseKnotScript.selectedSkillIndex])
        {
            int val = (int)DataSingleton.defeatedKamiList[PauseKnotScript.selectedSkillIndex];
            skillInputArray[val].DeactivateObj();
            videoPlayerFadeScript.DeactivateObj();
        }
    }

    private void Awake()
    {
        gameMaster = FindObjectOfType<GameMaster>();
    }

    /// <summary>
    /// Called by the main "continue" button that appears on the pause menu screen.
    /// </summary>
    public void CallResumeGame()
    {
        EventSystem.current.SetSelectedGameObject(null);
        gameMaster.Resume();
    }
    
    /// <summary>
    /// Called when either the "save and quit to desktop" or "save and quit to main menu" buttons are pressed.
    /// Saves game state and then exits the game.
    /// </summary>
    public void SavePlayerPositionAndQuitToScene(int sceneIndex)
    {
        // Saving the skill unlocks, in case the user quit before activating any
        // BUT IF the cocoon wasn't energized (these are supposed to persist until the end of the concert anyway).
        bool cocoonWasEnergized = gameMaster.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"); // No need to validate if true or false.
        // Once the cocoon key exists at all, whatever its value, defeated kamis are not turned
        // into unlocked skills on quit.
        if (!cocoonWasEnergized)
        {
            for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
            {
                if (!DataSingleton.unlockedSkillList.Contains(DataSingleton.defeatedKamiList[i]))
                {
                    gameMaster.SetTargetSkillUnlockedTo(DataSingleton.defeatedKamiList[i], true);
                }
            }
        }
        
        // Trigger's the game_master "save current slot data" method.
        gameMaster.SaveCurrentSlotData();

        // Loads the intended scene with the same information.
        gameMaster.LoadSceneByIndex(sceneIndex);
    }    
    
    public void CallEnterSkillSelection()
    {
        pauseMenuNotUI.GetComponentInChildren<PauseKnotScript>().EnterIsSelectingSkill();
    }
    public void CallLeaveSkillSelection()
    {
        pauseMenuNotUI.GetComponentInChildren<PauseKnotScript>().LeaveIsSelectingSkill();
    }

    public void CallSelectUpSkill()
    {
        pauseMenuNotUI.GetComponentInChildren<PauseKnotScript>().SelectSkillUp();
    }
    public void CallSelectDownSkill()
    {
        pauseMenuNotUI.GetComponentInChildren<PauseKnotScript>().SelectSkillDown();
    }
}
