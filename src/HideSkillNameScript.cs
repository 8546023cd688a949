/*
 * When enabled, shows either the localized skill name or a localized hidden placeholder. The
 * choice depends on whether DataSingleton.unlockedSkillList contains targetSkillIndex cast to
 * DataSingleton.Kami.
 */
using UnityEngine;
using TMPro;

public class HideSkillNameScript : MonoBehaviour
{
    [SerializeField] private int targetSkillIndex = 2;
    [SerializeField] public TMP_Text targetDisplay;
    [SerializeField] public string skillStringKey;
    [SerializeField] public string hiddenStringKey;

    /// <summary>
    /// This fallback is overwritten on every OnEnable before it is shown.
    /// </summary>
    private string temporaryString = "[STRING NOT FOUND]";
    private void OnEnable()
    {
        if (DataSingleton.unlockedSkillList.Contains((DataSingleton.Kami)targetSkillIndex))
        {
            temporaryString = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(skillStringKey);
        }
        else
        {
            temporaryString = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(hiddenStringKey);
        }

        targetDisplay.text = temporaryString;
    }
}
