/*
 * Makes one menu button switch between save-and-quit and surrender, depending on whether a boss
 * fight is in progress. The label is picked when the button is enabled, and ButtonClicked checks
 * GameMaster.IsFightingBoss again, so the event that fires follows the flag at click time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class SaveNQuitButtonScript : MonoBehaviour
{
    [SerializeField] private TMP_Text buttonTextToChange;
    [SerializeField] private string saveNQuitString;
    [SerializeField] private string surrenderString;
    public UnityEvent saveNQuitEvent;
    public UnityEvent surrenderEvent;

    private void OnEnable()
    {
        if (GameMaster.IsFightingBoss)
        {
            // The second argument to the localization lookup is the same as in the save-and-quit
            // branch.
            buttonTextToChange.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(surrenderString, true);
        }
        else
        {
            buttonTextToChange.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(saveNQuitString, true);
        }
        
    }

    public void ButtonClicked()
    {
        if (GameMaster.IsFightingBoss)
        {
            surrenderEvent.Invoke();
        }
        else
        {
            saveNQuitEvent.Invoke();
        }
        
    }
}
