/*
 * Rebuilds every history slot from the "historySlotsList" string in the persistent game data. It
 * splits that string into entries, parses each entry's fields into a mode, a Taira result, a run
 * time and the fought kami colours, and passes them to the HistorySlotScript at the same index.
 * When the key is missing, no slot is changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HistorySlotsManagerScript : MonoBehaviour
{
    [SerializeField] private HistorySlotScript[] historySlotScriptArray;

    [SerializeField] private Color historySlotBackgroundFailRunColor;
    [SerializeField] private float historySlotBackgroundSuccessRunAlpha;
    [SerializeField] private Color[] kamiColorsArray;

    [SerializeField] GameMaster gameMaster;

    private string[] historySlotsArray;
    private string[] currentHistorySlotArray;

    public void UpdateHistorySlots()
    {
        if (gameMaster.GameData.persistentGameDataDictionary.ContainsKey("historySlotsList"))
        {
            // Entries are separated by '#'. Each entry has '_' fields: [0] is the mode, where "2"
            // means hardmode; [1] is "1" when Taira was defeated; [2] is the run time in seconds;
            // and [3] is a list of indices into kamiColorsArray, separated by '@'.
            historySlotsArray = gameMaster.GameData.persistentGameDataDictionary["historySlotsList"].Split(char.Parse("#"));
        }
        else
        {
            historySlotsArray = null;
        }

        if (historySlotsArray != null)
        {
            bool hardmode;
            bool defeatedTaira;
            bool successRun;
            string[] foughtKamisArray;
            string runTimeString;
            Color backgroundColor;
            List<Color> foughtKamiColorsList = new List<Color>();

            for (int i = 0; i < historySlotsArray.Length; i++)
            {
                currentHistorySlotArray = historySlotsArray[i].Split(char.Parse("_"));

                foughtKamisArray = currentHistorySlotArray[3].Split(char.Parse("@"));
                // A run counts as successful when more than 10 kamis were fought, or in Demo mode
                // when field 1 is "1".
                if ((foughtKamisArray.Length > 10) || (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && currentHistorySlotArray[1] == "1"))
                {
                    successRun = true;
                }
                else
                {
                    successRun = false;
                }

                defeatedTaira = (currentHistorySlotArray[1] == "1") ;
                hardmode = (currentHistorySlotArray[0] == 2.ToString());

                // float.Parse uses the current culture. The "mm" format shows only the minutes
                // part, so 75.5 s gives "01:15.50" and 3725 s gives "02:05.00".
                System.TimeSpan t = System.TimeSpan.FromSeconds(float.Parse(currentHistorySlotArray[2]));
                runTimeString = t.ToString(@"mm\:ss\.ff");
                // One list is reused for every entry and cleared first, so each slot receives the
                // same list instance holding that entry's colours.
                foughtKamiColorsList.Clear();
                // An empty field 3 splits into a single empty string and adds no colours.
                // Otherwise at most 10 colours are added.
                if (foughtKamisArray[0] != "")
                {
                    for (int j = 0; j < Mathf.Clamp(foughtKamisArray.Length, 0, 10); j++)
                    {
                        foughtKamiColorsList.Add(kamiColorsArray[int.Parse(foughtKamisArray[j])]);
                    }
                }
                if (successRun)
                {
                    // A successful run uses the colour of the last fought kami, capped at list
                    // index 9, as its background.
                    backgroundColor = foughtKamiColorsList[Mathf.Clamp((foughtKamiColorsList.Count - 1), 0, 9)];
                }
                else
                {
                    backgroundColor = historySlotBackgroundFailRunColor;
                }
                // Entry i goes to slot i, so there must be at least as many slots as history
                // entries.
                historySlotScriptArray[i].SetHistorySlotValues(hardmode, successRun, defeatedTaira, backgroundColor, foughtKamiColorsList, runTimeString);
            }
        }
    }

}
