/*
 * Drives a test menu that starts a boss fight with a chosen boss, fight level and set of unlocked
 * skills. UI callbacks store the boss index and the level, and the toggles add or remove kami in a
 * local list. Play copies that list into DataSingleton.defeatedKamiList, unlocks each skill on the
 * GameMaster, clears the selection and loads the scene named in
 * KamiFightLoader.kamiSceneNameArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestMenuSceneHandlerScript : MonoBehaviour
{
    [SerializeField] private int boss0SceneIndex;
    [SerializeField] private int boss1SceneIndex;
    [SerializeField] private int boss2SceneIndex;
    [SerializeField] private int boss3SceneIndex;
    [SerializeField] private int boss4SceneIndex;
    [SerializeField] private int boss5SceneIndex;
    [SerializeField] private int boss6SceneIndex;
    [SerializeField] private int boss7SceneIndex;
    [SerializeField] private int boss8SceneIndex;
    [SerializeField] private int boss9SceneIndex;
    [SerializeField] private int boss10SceneIndex;
    [SerializeField] private Toggle[] toggles;

    /// <summary>
    /// Used as an index into KamiFightLoader.kamiSceneNameArray; it is not range-checked here.
    /// </summary>
    private int selectedBoss;
    private int selectedBossFightLevel;
    private List<DataSingleton.Kami> unlockedSkillsList = new List<DataSingleton.Kami>();
    private GameMaster gameMaster;
    /// <summary>
    /// Blocks repeated Play presses while a load is running; it is reset only in Awake.
    /// </summary>
    private bool isLoadingScene;

    void Awake()
    {
        isLoadingScene = false;
        gameMaster = FindObjectOfType<GameMaster>();
        ResetSkillSelection();
    }

    /// <summary>
    /// Replaces the defeated list with the selection, then unlocks every entry in it, so the list
    /// must be filled before the unlock loop runs.
    /// </summary>
    private void UnlockSkills()
    {
        DataSingleton.defeatedKamiList.Clear();
        for (int i = 0; i < unlockedSkillsList.Count; i++)
        {
            DataSingleton.defeatedKamiList.Add(unlockedSkillsList[i]);
        }
        for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
        {
            gameMaster.SetTargetSkillUnlockedTo(DataSingleton.defeatedKamiList[i], true);
        }
    }

    public void Play()
    {
        if (isLoadingScene == false)
        {
            isLoadingScene = true;
            gameMaster.SetBossFightLevelTo(selectedBossFightLevel);
            UnlockSkills();
            // Safe to clear here because UnlockSkills has already copied the selection into the
            // defeated list.
            ResetSkillSelection(); //To clear selection if we go back to menu
            gameMaster.LoadSceneByName(KamiFightLoader.kamiSceneNameArray[selectedBoss]);
        }
    }

    public void SetSelectedBossTo(int boss)
    {
        selectedBoss = boss;
    }

    public void SetSelectedBossFightLevelTo(int level)
    {
        selectedBossFightLevel = level;
    }

    /// <summary>
    /// kamiIndex is both the toggle index and the Kami enum value, so the toggle order must match
    /// the enum. For example, turning toggle 2 on adds (Kami)2 once; the Contains check stops
    /// duplicates.
    /// </summary>
    public void UpdateSelectedSkillsList(int kamiIndex)
    {
        var toggle = toggles[kamiIndex];

        if (toggle.isOn == true)
        {
            if (unlockedSkillsList.Contains((DataSingleton.Kami)kamiIndex) == false)
            {
                unlockedSkillsList.Add((DataSingleton.Kami)kamiIndex);
            }
        }
        else
        {
            if (unlockedSkillsList.Contains((DataSingleton.Kami)kamiIndex) == true)
            {
                unlockedSkillsList.Remove((DataSingleton.Kami)kamiIndex);
            }
        }
    }

    public void ResetSkillSelection()
    {
        unlockedSkillsList.Clear();
        SetAllTogglesToUnselected();
    }

    private void SetAllTogglesToUnselected()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = false;
        }
    }


}
