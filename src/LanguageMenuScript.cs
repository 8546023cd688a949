/*
 * Forwards next and previous language buttons to the scene's LanguageScript and flags unsaved
 * options changes. It can also reselect a button at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LanguageMenuScript : MonoBehaviour
{
    private LanguageScript languageScript;

    private void Awake()
    {
        // Takes the first LanguageScript found in the scene, once; both Call methods assume one
        // exists.
        languageScript = FindObjectOfType<LanguageScript>();
    }

    public void CallSetNextLanguage()
    {
        languageScript.SetNextLanguage();

        OptionsMenuSaveHandler.pendingChangesToSave = true;
    }

    public void CallSetPreviousLanguage()
    {
        languageScript.SetPreviousLanguage();

        OptionsMenuSaveHandler.pendingChangesToSave = true;
    }

    public void CallDeselectButtonCoroutine(Button button)
    {
        StartCoroutine(DeselectButton(button));
    }

    public IEnumerator DeselectButton(Button button)
    {
        // Deferred to the end of the frame so it runs after this frame's UI input.
        yield return new WaitForEndOfFrame();

        // Clearing the selection first makes Select fire again even if this button was already
        // selected.
        EventSystem.current.SetSelectedGameObject(null);

        button.Select();
    }
}
