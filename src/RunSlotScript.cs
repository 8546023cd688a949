/*
 * Drives one save-slot entry on the menu. Awake loads that slot's saved key/value data, and each
 * enable chooses between showing the run (time, retries, defeated kamis), an empty new-game slot
 * or, for the hard-mode slot, a locked slot with chains. Hard mode counts remaining chains from an
 * '@'-separated list in persistent game data, and may play a timed chain-break cutscene whose
 * Invoke-driven end unlocks the slot or reselects a button. A pending rage-quit flag in the slot
 * data is consumed when the slot opens, and SlotSelect/SlotDeselect recolor every visual piece and
 * toggle the delete button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunSlotScript : MonoBehaviour
{
    /// <summary>
    /// Index passed to the save script to read, write and delete this slot's data.
    /// </summary>
    [SerializeField] private int saveSlotNumber;
    [SerializeField] private bool hardModeSlot;
    [SerializeField] private float retriesRotationSpeed = 20f;
    [SerializeField] private float retriesBallDistanceFromCenter = 0.185f;
    [SerializeField] private SpriteRenderer kamiIconsParentObj;
    [SerializeField] private SpriteRenderer[] kamiIconArray;
    [SerializeField] private Color[] kamiIconColorArray;
    [SerializeField] private SpriteRenderer[] lockIconArray;
    [SerializeField] private SpriteRenderer[] retriesBallArray;
    [SerializeField] private SpriteRenderer retriesOrbit;
    [SerializeField] private GameObject retriesParentObj;
    [SerializeField] private SpriteRenderer saveSlotBackgroundImageToChange;
    [SerializeField] private TMP_Text runTimeTextToChange;
    [SerializeField] private TMP_Text slotTitleIcon;
    [SerializeField] private GameObject deleteObj;
    [SerializeField] private TMP_Text newGameTextToChange;
    [SerializeField] private string newGameText;
    [SerializeField] private Button invisibleButton;
    [SerializeField] private Color orbitSelectedColor, orbitNotSelectedColor;
    [SerializeField] private Color retriesSelectedColor, retriesNotSelectedColor;
    [SerializeField] private Color textSelectedColor, textNotSelectedColor;
    [SerializeField] private Color backgroundSelectedColor, backgroundNotSelectedColor;
    [SerializeField] private Color deleteBackgroundSelectedColor, deleteBackgroundNotSelectedColor;
    [SerializeField] private Color deleteTextSelectedColor, deleteTextNotSelectedColor;
    [SerializeField] private Color knotSelectedColor, knotNotSelectedColor;
    [SerializeField] private float kamiIconsNotSelectedAlpha;
    public UnityEvent loadGameEvent;
    /// <summary>
    /// Set by TryToSetOpenSlot/SetEmptySlot; the delete button is only toggled on select and
    /// deselect while this is false.
    /// </summary>
    bool slotIsEmpty = false;
    bool isSelected = false;
    /// <summary>
    /// Slot data read in Awake; SetEmptySlot sets it to null, which TryToSetOpenSlot treats as an
    /// empty slot.
    /// </summary>
    Dictionary<string, string> dataDictionary = new Dictionary<string, string>();

    [SerializeField] private SpriteRenderer[] hardModeChainSprites;
    [SerializeField] private GameObject[] hardModeSlotLines;
    [SerializeField] private FadeTextScript hardModeCutsceneBlackPanel;
    [SerializeField] private GameObject chainBreakObj;
    [SerializeField] private float chainBreakCutsceneDuration = 2f;
    [SerializeField] private float buttonSelectDelayAfterCutscene = 1.5f;

    /// <summary>
    /// Chains still shown on the hard-mode slot, from 0 to 3; at 0 the slot becomes usable.
    /// </summary>
    private int hardModeRemainingChains;

    [SerializeField] private GameObject[] chainBreakObjsToDisableDuringCutscene;
    [SerializeField] private EventReference chainBreakCutsceneSound;
    

    /// <summary>
    /// Counts entries in "deathModeLockList" and sets chains to clamp(4 - count, 0, 3), or to 3
    /// when the key is absent; "1@2" gives 2 chains. chainBreakObj is turned off first so OnEnable
    /// can read its active state to tell whether a cutscene started.
    /// </summary>
    private void CheckDeathModeCondition()
    {
        chainBreakObj.SetActive(false);
        string[] defeatedKamis = new string[0];
        if (GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary.ContainsKey("deathModeLockList"))
        {
            defeatedKamis = GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["deathModeLockList"].Split(char.Parse("@"));
            hardModeRemainingChains = Mathf.Clamp(4 - defeatedKamis.Length, 0, 3);
        }
        else
        {
            hardModeRemainingChains = 3;
        }
        
        // A leading "1" plays the cutscene once: the entry is rewritten as "0" below, so "1@2@0"
        // is stored as "0@2@0" and the next enable skips this branch.
        if (defeatedKamis.Length > 0 && defeatedKamis[0] == 1.ToString())
        {
            for (int i = 0; i < chainBreakObjsToDisableDuringCutscene.Length; i++)
            {
                chainBreakObjsToDisableDuringCutscene[i].SetActive(false);
            }
            hardModeCutsceneBlackPanel.ActivateObj();
            StartCoroutine(DeselectButton());
            // Index hardModeRemainingChains is the first chain sprite that the loop at the end of
            // this method hides, so the break effect takes that chain's rotation.
            chainBreakObj.transform.rotation = hardModeChainSprites[hardModeRemainingChains].transform.rotation;
            chainBreakObj.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(chainBreakCutsceneSound, Camera.main.transform.position);
            foreach (var particle in chainBreakObj.GetComponentsInChildren<ParticleSystem>())
            {
                var main = particle.main;
                // The last list entry picks the particle color; in "1@2@0" it is color 0.
                main.startColor = kamiIconColorArray[int.Parse(defeatedKamis[defeatedKamis.Length-1])];
            }
            
            // The chain sprites and unlock state are refreshed again when the cutscene ends.
            Invoke(nameof(EndChainBreakCutscene), chainBreakCutsceneDuration);
            var newDefeatedKamis = 0.ToString();
            for (int i = 1; i < defeatedKamis.Length; i++)
            {
                newDefeatedKamis = newDefeatedKamis + "@" + defeatedKamis[i];
            }
            GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["deathModeLockList"] = newDefeatedKamis;
        }
        else if (hardModeRemainingChains <= 0)
        {
            invisibleButton.gameObject.SetActive(true);
            for (int i = 0; i < hardModeSlotLines.Length; i++)
            {
                hardModeSlotLines[i].SetActive(true);
            }
        }

        for (int i = 0; i < hardModeChainSprites.Length; i++)
        {
            hardModeChainSprites[i].gameObject.SetActive(i < hardModeRemainingChains);
        }
    }

    /// <summary>
    /// Clearing at the end of the frame also drops any selection made earlier in the same frame, so
    /// nothing stays highlighted under the cutscene panel.
    /// </summary>
    public IEnumerator DeselectButton()
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Runs after chainBreakCutsceneDuration. With no chains left it unlocks and opens the slot and
    /// later selects it; otherwise it later selects the default slot button. Both delayed paths
    /// re-enable the objects hidden for the cutscene.
    /// </summary>
    private void EndChainBreakCutscene()
    {
        hardModeCutsceneBlackPanel.SetIsRegressingToTrue();
        for (int i = 0; i < hardModeChainSprites.Length; i++)
        {
            hardModeChainSprites[i].gameObject.SetActive(i < hardModeRemainingChains);
        }
        if (hardModeRemainingChains <= 0)
        {
            for (int i = 0; i < hardModeSlotLines.Length; i++)
            {
                hardModeSlotLines[i].SetActive(true);
            }
            invisibleButton.gameObject.SetActive(true);
            Invoke(nameof(SelectInvisibleButton), buttonSelectDelayAfterCutscene);
            TryToSetOpenSlot();
        }
        else
        {
            Invoke(nameof(SelectFallBackButton), buttonSelectDelayAfterCutscene);
        }
    }

    private void SelectFallBackButton()
    {
        GameObject.FindObjectOfType<DefaultSelectedSlotScript>(true).SelectSlotButton();
        for (int i = 0; i < chainBreakObjsToDisableDuringCutscene.Length; i++)
        {
            chainBreakObjsToDisableDuringCutscene[i].SetActive(true);
        }
    }
    
    private void SelectInvisibleButton()
    {
        invisibleButton.Select();
        for (int i = 0; i < chainBreakObjsToDisableDuringCutscene.Length; i++)
        {
            chainBreakObjsToDisableDuringCutscene[i].SetActive(true);
        }
    }

    /// <summary>
    /// For the hard-mode slot the check runs first, because it sets hardModeRemainingChains and may
    /// start the cutscene. A slot that reaches 0 chains through the cutscene stays locked here and
    /// is opened in EndChainBreakCutscene. SlotDeselect runs last so every slot starts with
    /// unselected colors.
    /// </summary>
    private void OnEnable()
    {
        if (hardModeSlot)
        {
            CheckDeathModeCondition();
        }

        if (!hardModeSlot || (hardModeRemainingChains <= 0 && !chainBreakObj.activeSelf))
        {
            TryToSetOpenSlot();
        }
        else
        {
            SetLockedSlot();
        }
        SlotDeselect();
    }

    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the data is present when the slot is laid
    /// out.
    /// </summary>
    private void Awake()
    {
        dataDictionary = GameMaster.gameMasterStaticRef.SaveScript.ReturnSavedSlotData(saveSlotNumber);
    }

    private void Update()
    {
        // The retries ring turns only while this slot is selected and the ring is visible.
        if (isSelected)
        {
            if (retriesParentObj.activeInHierarchy)
            {
                retriesParentObj.transform.Rotate(0,0, retriesRotationSpeed * Time.deltaTime);
            }
        }
    }

    public void PlayerSlotLoadSound()
    {
        AudioSingletonScript.Instance.PlayOneShot( AudioSingletonScript.Instance.fmodEventsData.saveSlotLoad, transform.position);
    }

    /// <summary>
    /// Stores this slot as "defaultSelectedSlot" so later menu visits can reselect it.
    /// </summary>
    public void SlotSelect()
    {
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["defaultSelectedSlot"] = saveSlotNumber.ToString();

        if (kamiIconsParentObj.gameObject.activeSelf)
        {
            for (int i = 0; i < kamiIconColorArray.Length; i++)
            {
                kamiIconArray[i].color = ReturnTargetColorWithNewAlpha(kamiIconArray[i].color, 1);
            }
        }

        for (int i = 0; i < retriesBallArray.Length; i++)
        {
            if (retriesBallArray[i].enabled)
            {
                retriesBallArray[i].color = retriesSelectedColor;
            }
        }
        
        for (int i = 0; i < lockIconArray.Length; i++)
        {
            lockIconArray[i].color = orbitSelectedColor;
        }
        
        retriesOrbit.color = orbitSelectedColor;
        saveSlotBackgroundImageToChange.color = backgroundSelectedColor;
        runTimeTextToChange.color = textSelectedColor;
        newGameTextToChange.color = textSelectedColor;
        kamiIconsParentObj.color = knotSelectedColor;
        if (slotTitleIcon != null)
        {
            slotTitleIcon.color = textSelectedColor;
        }
        
        
        if (!slotIsEmpty)
        {
            deleteObj.SetActive(true);
        }

        isSelected = true;
    }

    public void SlotDeselect()
    {
        // Only enabled icons are dimmed; their RGB stays and only alpha changes.
        if (kamiIconsParentObj.gameObject.activeSelf)
        {
            for (int i = 0; i < kamiIconArray.Length; i++)
            {
                if (kamiIconArray[i].enabled)
                {
                    kamiIconArray[i].color = ReturnTargetColorWithNewAlpha(kamiIconArray[i].color, kamiIconsNotSelectedAlpha);
                }
            }
        }
        
        for (int i = 0; i < retriesBallArray.Length; i++)
        {
            if (retriesBallArray[i].enabled)
            {
                retriesBallArray[i].color = retriesNotSelectedColor;
            }
        }
        
        for (int i = 0; i < lockIconArray.Length; i++)
        {
            lockIconArray[i].color = orbitNotSelectedColor;
        }
        
        retriesOrbit.color = orbitNotSelectedColor;
        kamiIconsParentObj.color = knotNotSelectedColor;
        saveSlotBackgroundImageToChange.color = backgroundNotSelectedColor;
        runTimeTextToChange.color = textNotSelectedColor;
        newGameTextToChange.color = textNotSelectedColor;
        if (slotTitleIcon != null)
        {
            slotTitleIcon.color = textNotSelectedColor;
        }
        

        if (!slotIsEmpty)
        {
            deleteObj.SetActive(false);
        }
        isSelected = false;
    }

    private Color ReturnTargetColorWithNewAlpha(Color color, float newAlpha)
    {
        return new Color(color.r, color.g, color.b, newAlpha);
    }

    /// <summary>
    /// SetEmptySlot nulls dataDictionary, so a later TryToSetOpenSlot in the same pass shows the
    /// slot as empty.
    /// </summary>
    public void DeleteSlotData()
    {
        DataSingleton.Instance.SurgeSaveIcon();
        SaveScript.DeleteTargetSlotData(saveSlotNumber);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.deleteSlot, Camera.main.transform.position);
        SetEmptySlot();
    }

    /// <summary>
    /// A "rageQuit" key is removed, then handled in one of two ways. If retries remain or no kami
    /// is defeated, one retry is spent, clamped to 0..9 so "3" becomes "2", and revive flags are
    /// saved. Otherwise the run goes into history and the slot is deleted. The second block then
    /// draws the slot, or clears it if the data is gone.
    /// </summary>
    private void TryToSetOpenSlot()
    {
        if (slotTitleIcon != null)
        {
            slotTitleIcon.gameObject.SetActive(true);
        }

        if (dataDictionary != null)
        {
            if (dataDictionary.ContainsKey("rageQuit"))
            {
                dataDictionary.Remove("rageQuit");
                if (dataDictionary.ContainsKey("retriesLeft") && int.Parse(dataDictionary["retriesLeft"]) > 0||
                   (dataDictionary.ContainsKey("defeatedKamiList") && dataDictionary["defeatedKamiList"] == ""))
                {
                    var newRetries = Mathf.Clamp(int.Parse(dataDictionary["retriesLeft"]) - 1, 0, 9).ToString();
                    dataDictionary["retriesLeft"] = newRetries;
                    dataDictionary["npcFloatingHeadState"] = FloatingHeadScript.FloatingHeadState.Revived.ToString();
                    dataDictionary["playerIsBeingRevived"] = 1.ToString();
                    dataDictionary["tookHitList"] = 1.ToString();
                    if (dataDictionary.ContainsKey("savePointIndex"))
                    {
                        dataDictionary["npcFloatingHeadSpawn"] = dataDictionary["savePointIndex"];
                    }
                    GameMaster.gameMasterStaticRef.SaveScript.SaveTargetDataOnTargetSlot(dataDictionary, saveSlotNumber);
                }
                else
                {
                    // History slot "2" holds hard-mode runs and "1" holds normal runs.
                    var historySlot = hardModeSlot ? 2.ToString() : 1.ToString();

                    DataSingleton.Kami runKami;
                    if (dataDictionary["savePointIndex"] == 13.ToString())
                    {
                        runKami = DataSingleton.Kami.BLUE;
                    }
                    else if (dataDictionary["savePointIndex"] == 6.ToString())
                    {
                        runKami = DataSingleton.Kami.YELLOW;
                    }
                    else
                    {
                        // Save point indices other than 13 and 6 map to the kami value one below,
                        // so "4" becomes (Kami)3.
                        runKami = (DataSingleton.Kami)(int.Parse(dataDictionary["savePointIndex"])-1);
                    }

                    if (!GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary.ContainsKey("firstDeath"))
                    {
                        GameMaster.gameMasterStaticRef.SaveScript.GameData.persistentGameDataDictionary["firstDeath"] =
                            1.ToString();
                    }

                    GameMaster.gameMasterStaticRef.SaveNewHistorySlotInPersistentData(historySlot,
                        dataDictionary["savedTime"],
                        dataDictionary["defeatedKamiList"],
                        ((int)runKami).ToString()
                    );
                    // Deleting nulls dataDictionary, so the display block below shows the slot as
                    // empty.
                    DeleteSlotData();
                    GameObject.FindObjectOfType<HistorySlotsManagerScript>(true).UpdateHistorySlots();
                }
            }
        }

        if (dataDictionary != null)
        {
            string runTime = "";
            if (dataDictionary.ContainsKey("savedTime"))
            {
                float savedTime = float.Parse(dataDictionary["savedTime"]);
                // Seconds are formatted as minutes:seconds.hundredths, so 75.5 becomes "01:15.50".
                runTime = TimeSpan.FromSeconds(float.Parse(dataDictionary["savedTime"])).ToString(@"mm\:ss\.ff");
            }

            if (dataDictionary.ContainsKey("retriesLeft"))
            {
                // Retry balls sit on a circle of radius retriesBallDistanceFromCenter, starting at
                // the top (90°) and spaced 360/retriesLeft degrees in integer math. With 3 retries
                // they sit at 90°, 210° and 330°. Balls past the count are hidden, and with 0
                // retries none are placed.
                var theta = (float)90;
                Vector2 newPos = Vector2.zero;
                var retriesLeft = int.Parse(dataDictionary["retriesLeft"]);
                for (int i = 0; i < retriesBallArray.Length; i++)
                {
                    if (i < retriesLeft)
                    {
                        newPos.Set(retriesBallDistanceFromCenter * Mathf.Cos(theta * Mathf.Deg2Rad), retriesBallDistanceFromCenter * Mathf.Sin(theta * Mathf.Deg2Rad));
                        retriesBallArray[i].transform.localPosition = newPos;
                        theta += 360/retriesLeft;
                        retriesBallArray[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        retriesBallArray[i].gameObject.SetActive(false);
                    }
                }
                retriesParentObj.SetActive(true);
            }
            
            runTimeTextToChange.text = runTime;
                
            int enabledSpriteNo = 0;
            // Each '@'-separated entry is an index into kamiIconColorArray, so "2@0" colors the
            // first two icons with colors 2 and 0 and disables the rest.
            if (dataDictionary.ContainsKey("defeatedKamiList") && dataDictionary["defeatedKamiList"] != "")
            {
                var kamiArray = dataDictionary["defeatedKamiList"].Split(char.Parse("@"));
                enabledSpriteNo = kamiArray.Length;
                for (int i= 0; i < enabledSpriteNo; i++)
                {
                    kamiIconArray[i].enabled = true;
                    kamiIconArray[i].color = kamiIconColorArray[int.Parse(kamiArray[i])];
                }
            }
            for (int i = enabledSpriteNo; i < kamiIconArray.Length; i++)
            {
                kamiIconArray[i].enabled = false;
            }
            newGameTextToChange.text = "";
            kamiIconsParentObj.gameObject.SetActive(true);
            slotIsEmpty = false;
        }
        else
        {
            SetEmptySlot();
        }
    }

    

    /// <summary>
    /// Shows the localized new-game label and hides the run details and delete button.
    /// </summary>
    private void SetEmptySlot()
    {
        DataSingleton.SkipJadeDemoIntro = false;
        slotIsEmpty = true;
        dataDictionary = null;
        newGameTextToChange.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(newGameText, true);
        runTimeTextToChange.text = "";
        retriesParentObj.SetActive(false);
        kamiIconsParentObj.gameObject.SetActive(false);
        deleteObj.SetActive(false);
    }

    /// <summary>
    /// Locking also deletes this slot's saved data and hides the invisible button, so the slot
    /// cannot be chosen.
    /// </summary>
    private void SetLockedSlot()
    {
        if (slotTitleIcon != null)
        {
            slotTitleIcon.gameObject.SetActive(false);
        }
        
        SaveScript.DeleteTargetSlotData(saveSlotNumber);
        newGameTextToChange.text = "";
        runTimeTextToChange.text = "";
        invisibleButton.gameObject.SetActive(false);
        kamiIconsParentObj.gameObject.SetActive(false);
        deleteObj.SetActive(false);
    }

    /// <summary>
    /// Random.Range with ints excludes 20, giving a 1-in-20 roll, which also needs a positive
    /// "npcTanukiState". The load event is passed to UiDoorCallLoadEventScript instead of being
    /// invoked here.
    /// </summary>
    public void SetGameLoadEvent()
    {
        //Tanuki will be nice to u (Paint)
        TanukiSpriteChanger.doorsArePainted = UnityEngine.Random.Range(0, 20) == 0 && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) > 0;
        
        DataSingleton.ShouldActivateUiDoor = true;
        FindObjectOfType<MusicManagerScript>().StopMusic();
        UiDoorCallLoadEventScript.gameLoadEvent = loadGameEvent;
    }
}
