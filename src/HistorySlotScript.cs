/*
 * Fills one run-history slot: the hardmode icon, the background colour, the run time text, up to
 * kamiIconArray.Length coloured kami icons, and the Taira result icon. The caller provides every
 * value already parsed, so this class only maps those values onto its sprites and objects.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HistorySlotScript : MonoBehaviour
{
    [SerializeField] private GameObject kamiIconsParentObj;
    [SerializeField] private SpriteRenderer[] kamiIconArray;
    [SerializeField] private SpriteRenderer historySlotBackgroundImageToChange;
    [SerializeField] private TMP_Text runTimeTextToChange;
    
    [SerializeField] private Sprite defeatedKamiIconSprite;
    [SerializeField] private Sprite killerKamiIconSprite;
    [SerializeField] private GameObject tairaPlayerWasDefeatedIcon;
    [SerializeField] private GameObject hardmodeIcon;

    /// <summary>
    /// A null colour list hides the whole icon group, and then successRun and defeatedTaira have no
    /// effect. In a failed run, the last fought kami is marked as the one that ended the run.
    /// </summary>
    public void SetHistorySlotValues(bool hardmode, bool successRun, bool defeatedTaira, Color backgroundImageColor, List<Color> foughtKamiColorsList, string runTimeString)
    {
        hardmodeIcon.SetActive(hardmode);
        historySlotBackgroundImageToChange.color = backgroundImageColor;
        runTimeTextToChange.text = runTimeString;
        int killerKamiIconIndex = -1;

        if (foughtKamiColorsList != null)
        {
            kamiIconsParentObj.SetActive(true);
            
            // In a successful run, Demo mode hides the Taira icon's parent group. Otherwise the
            // group is shown, and the icon itself appears only when Taira was not defeated.
            if (successRun)
            {
                if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
                {
                    tairaPlayerWasDefeatedIcon.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    tairaPlayerWasDefeatedIcon.SetActive(!defeatedTaira);
                    tairaPlayerWasDefeatedIcon.transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                tairaPlayerWasDefeatedIcon.transform.parent.gameObject.SetActive(false);
                // With 4 fought kamis, index 3 gets the killer sprite and indices 0–2 get the
                // defeated sprite. An empty list gives -1, which matches no icon.
                killerKamiIconIndex = foughtKamiColorsList.Count - 1;
            }

            // Icons past the list length are disabled. List entries past the icon array's length
            // are not shown.
            for(int i = 0; i < kamiIconArray.Length; i++)
            {
                if(i < foughtKamiColorsList.Count)
                {
                    kamiIconArray[i].enabled = true;
                    kamiIconArray[i].color = foughtKamiColorsList[i];
                    if(i == killerKamiIconIndex)
                    {
                        kamiIconArray[i].sprite = killerKamiIconSprite;
                    }
                    else
                    {
                        kamiIconArray[i].sprite = defeatedKamiIconSprite;
                    }
                }
                else
                {
                    kamiIconArray[i].enabled = false;
                }
            }
        }
        else
        {
            kamiIconsParentObj.SetActive(false);
        }
    }

}
