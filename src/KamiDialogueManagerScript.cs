/*
 * Shows one short line of kami commentary at a time and tracks which lines are still available.
 * AddDialoguesOfKamiToList fills the shared DataSingleton.kamiAvailableDialogueList from
 * localization keys whose prefix names a kami. It skips keys stored in the persistent "@"-joined
 * banished string. The commentary entry points filter that list by substring, pick one line at
 * random, display it through ActivateKamiIndividualDialogue and remove it from the list. Some of
 * them also append the line to the banished string, so it stays gone after the list is rebuilt.
 * The static kamiIndividualDialogueIsActive flag refuses any new line until SetDialogueObjInactive
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KamiDialogueManagerScript : MonoBehaviour
{
    [SerializeField]
    private TMP_Text kamiDialogueText;
    [SerializeField]
    private GameObject kamiDialogueObj;

    [SerializeField]
    public Sprite[] kamiIconSpriteArray;
    [SerializeField]
    public Color[] lineColorArray;

    [SerializeField]
    private SpriteRenderer lineSpriteRenderer;
    [SerializeField]
    private SpriteRenderer kamiIconSpriteRenderer;

    [SerializeField]
    private float kamiIndividualDialogueDuration = 1f;

    [SerializeField]
    private Animator kamiDialogueIconAnim;
    [SerializeField]
    private Animator kamiDialogueBoxAnim;

    /// <summary>
    /// Read and cleared in Start, so setting it before this object starts yields exactly one death
    /// commentary.
    /// </summary>
    public static bool deathCommentaryTrigger;

    public static bool kamiIndividualDialogueIsActive;
    /// <summary>
    /// Chooses facing for GenericKamiDialogueLogic: true keeps identity rotation, and false turns
    /// the box 180 degrees about Y.
    /// </summary>
    public static bool kamiTextOnRightSide;

    private float kamiIndividualDialogueStartTime;

    public static KamiDialogueManagerScript instance;

    private void Awake()
    {
        // The last instance to wake becomes the static reference.
        instance = this;

        // Statics outlive scene loads, so the flag is reset here; otherwise a box left active in
        // the previous scene would refuse every new commentary.
        kamiIndividualDialogueIsActive = false;
    }

    private void Start()
    {
        if (deathCommentaryTrigger)
        {
            ActivateKamiDeathCommentary();

            deathCommentaryTrigger = false;
        }
    }
    private void Update()
    {
        // Auto-hide timer: with a duration of 1 and a line started at 10.0 s, the first frame at
        // or after 11.0 s starts the hide animations.
        if (kamiIndividualDialogueIsActive && Time.time >= kamiIndividualDialogueStartTime + kamiIndividualDialogueDuration)
        {
            DeactivateKamiIndividualDialogue();
        }
    }
    public void AddDialoguesOfKamiToList(string kamiString)
    {
        string[] allLocalizationKeysArray = LocalizationData.LOCALIZATION.Keys.ToArray();
        string key;
        string[] bannedString = null;
        string[] splitName;
        // The banished string holds keys joined by '@'; splitting it gives the lines that must not
        // be re-added.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("kamiBanishedDialogueList"))
        {
            bannedString = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["kamiBanishedDialogueList"].Split(char.Parse("@"));
        }
        for (int j = 0; j < allLocalizationKeysArray.Length; j++)
        {
            // Only the text before the first underscore is compared, and it must match exactly, so
            // a key like Name_DEATH_2 counts for kamiString Name. A key without underscores is
            // compared whole.
            splitName = allLocalizationKeysArray[j].Split(char.Parse("_"));
            key = splitName[0];
            if (kamiString == key)
            {
                if (bannedString == null || !bannedString.Contains(allLocalizationKeysArray[j]))
                {
                    // Keys already present are skipped, so calling this twice for the same kami
                    // adds no duplicates.
                    if (!DataSingleton.kamiAvailableDialogueList.Contains(allLocalizationKeysArray[j]))
                    {
                        DataSingleton.kamiAvailableDialogueList.Add(allLocalizationKeysArray[j]);
                    }
                }
            }
        }
    }
    public void ActivateKamiSkillCommentary()
    {

    }
    public void ActivateKamiFishingFailCommentary()
    {

    }
    public void ActivateKamiFishingWinCommentary()
    {

    }
    public void SpecificCommentary(string needsToContainString)
    {
        // Demo mode shows no specific commentary; in other modes the chosen line is banished.
        if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
        {
            GenericKamiDialogueLogic(needsToContainString, true);
        }
    }
    public void ActivateKamiDeathCommentary()
    {
        // Not banished: the line only leaves the in-memory list and can return once
        // AddDialoguesOfKamiToList rebuilds it.
        GenericKamiDialogueLogic("_DEATH_");
    }
    public void ActivateFightIntroCommentary()
    {
        // Matches keys containing INTRO_ followed by the current kami's enum name, and banishes
        // the one shown.
        GenericKamiDialogueLogic("INTRO_"+DataSingleton.Instance.CurrentKami.ToString(), true);
    }
    /// <summary>
    /// Returns the shown key, or null when a line is already on screen or no candidate matches.
    /// </summary>
    public string NpcKamiComment(string needsToContainString)
    {
        string ret = null;
        if (!kamiIndividualDialogueIsActive)
        {
            List<string> commentaryAvailableList = new List<string>();
            for (int i = 0; i < DataSingleton.kamiAvailableDialogueList.Count; i++)
            {
                // A candidate must contain NPC_ plus the given text, and its speaker (the key
                // prefix) must not be in the hub's list of kami that already commented. Each kami
                // therefore comments on an NPC at most once while that list holds it.
                if (DataSingleton.kamiAvailableDialogueList[i].Contains("NPC_"+needsToContainString) && !HubLoadManagerScript.kamiThatAlreadyCommentedNpc.Contains(DataSingleton.kamiAvailableDialogueList[i].Split(char.Parse("_"))[0]))
                {
                    commentaryAvailableList.Add(DataSingleton.kamiAvailableDialogueList[i]);
                }
            }
            // Facing depends on the player's x: at 30 or more the box keeps identity rotation, and
            // below 30 it turns 180 degrees. This runs even when no line is picked.
            if (GameMaster.playerStaticRef.transform.position.x >= 30f)
            {
                transform.rotation = Quaternion.Euler(Vector3.zero);
                kamiDialogueText.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
                kamiDialogueText.rectTransform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            if (commentaryAvailableList.Count > 0)
            {
                int randVal = UnityEngine.Random.Range(0, commentaryAvailableList.Count);
                DataSingleton.Kami result;
                // The speaker is parsed from the key prefix; if that prefix is not a Kami name,
                // TryParse leaves result at the enum's default value.
                Enum.TryParse(commentaryAvailableList[randVal].Split(char.Parse("_"))[0], out result);
                HubLoadManagerScript.kamiThatAlreadyCommentedNpc.Add(result.ToString());
                ActivateKamiIndividualDialogue(commentaryAvailableList[randVal], result);
                // Removing the line from the available list and appending it to the banished
                // string keeps it from showing again, both now and after a rebuild.
                DataSingleton.kamiAvailableDialogueList.Remove(commentaryAvailableList[randVal]);
                ret = commentaryAvailableList[randVal];
                if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("kamiBanishedDialogueList"))
                {
                    // The '@' separator matches what AddDialoguesOfKamiToList splits on; for
                    // example, an existing a plus a new b gives a@b.
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["kamiBanishedDialogueList"] += "@" + ret;
                }
                else
                {
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["kamiBanishedDialogueList"] = ret;
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Wraps the one-argument overload. When banishString is true and a line was shown, it appends
    /// that key to the persistent banished string in the same '@' format.
    /// </summary>
    public string GenericKamiDialogueLogic(string needsToContainString, bool banishString)
    {
        string ret = GenericKamiDialogueLogic(needsToContainString);
        if (ret != null && banishString)
        {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("kamiBanishedDialogueList"))
            {
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["kamiBanishedDialogueList"] += "@"+ret;
            }
            else
            {
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["kamiBanishedDialogueList"] = ret;
            }
        }
        return ret;
    }
    /// <summary>
    /// Shared picker: it matches by substring anywhere in the key, not by prefix, so "_DEATH_"
    /// finds the death lines of every kami in the list.
    /// </summary>
    public string GenericKamiDialogueLogic(string needsToContainString)
    {
        if (!kamiIndividualDialogueIsActive)
        {
            List<string> deathCommentaryAvailableList = new List<string>();
            for (int i = 0; i < DataSingleton.kamiAvailableDialogueList.Count; i++)
            {
                if (DataSingleton.kamiAvailableDialogueList[i].Contains(needsToContainString))
                {
                    deathCommentaryAvailableList.Add(DataSingleton.kamiAvailableDialogueList[i]);
                }
            }
            if (kamiTextOnRightSide)
            {
                // The box and its text get the same rotation. At 180 degrees the text's world
                // rotation becomes 360, so the text stays readable while the box is mirrored.
                transform.rotation = Quaternion.Euler(Vector3.zero);
                kamiDialogueText.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
                kamiDialogueText.rectTransform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            if (deathCommentaryAvailableList.Count > 0)
            {
                // Random.Range with int arguments excludes the maximum, so randVal is always a
                // valid index; for example, 3 candidates give 0, 1 or 2.
                int randVal = UnityEngine.Random.Range(0, deathCommentaryAvailableList.Count);
                DataSingleton.Kami result;
                Enum.TryParse(deathCommentaryAvailableList[randVal].Split(char.Parse("_"))[0], out result);
                ActivateKamiIndividualDialogue(deathCommentaryAvailableList[randVal], result);
                DataSingleton.kamiAvailableDialogueList.Remove(deathCommentaryAvailableList[randVal]);
                return deathCommentaryAvailableList[randVal];
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Colour, icon and sound are all indexed by the kami's enum value, so lineColorArray and
    /// kamiIconSpriteArray must follow DataSingleton.Kami's order and cover every value used. The
    /// sound plays only when its array has an entry at that index.
    /// </summary>
    private void ActivateKamiIndividualDialogue(string textKey, DataSingleton.Kami speakingKami)
    {
        lineSpriteRenderer.color = lineColorArray[(int)speakingKami];
        kamiIconSpriteRenderer.sprite = kamiIconSpriteArray[(int)speakingKami];
        kamiIndividualDialogueIsActive = true;
        // Start time for the auto-hide timer in Update.
        kamiIndividualDialogueStartTime = Time.time;

        kamiDialogueText.enabled = true;
        kamiDialogueText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(textKey);
        kamiDialogueObj.SetActive(true);
        if (AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_dialogue_array.Length > (int)speakingKami)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_dialogue_array[(int)speakingKami], Camera.main.transform.position);
        }
    }

    /// <summary>
    /// Plays the closing animations and hides the text, but leaves kamiIndividualDialogueIsActive
    /// true. New lines stay refused until SetDialogueObjInactive runs.
    /// </summary>
    public void DeactivateKamiIndividualDialogue()
    {
        kamiDialogueBoxAnim.SetTrigger("trigger");
        kamiDialogueIconAnim.SetTrigger("trigger");
        kamiDialogueText.enabled = false;
    }

    /// <summary>
    /// Final step of hiding: clears the flag and turns the object off, which allows the next
    /// commentary.
    /// </summary>
    public void SetDialogueObjInactive()
    {
        kamiIndividualDialogueIsActive = false;
        kamiDialogueObj.SetActive(false);
    }

}
