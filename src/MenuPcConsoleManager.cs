/*
 * Chooses between PC and console variants of the menu's first selected button and of the
 * transition from the slot menu to the main menu. The choice is keyed on consoleBuild, which Awake
 * sets to false, so the PC variants are used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class MenuPcConsoleManager : MonoBehaviour
{
    [SerializeField] private Button firstSelectedButton;
    [SerializeField] private Button consoleFirstSelectedButton;
    [SerializeField] private UnityEvent slotMenuToMainPc;
    [SerializeField] private UnityEvent slotMenuToMainConsole;

    [SerializeField] private bool selectFirstButtonOnAwake;
    private bool consoleBuild;

    private void Awake()
    {
        consoleBuild = false;
        // Shows the parent of the PC button and hides the parent of the console button, matching
        // consoleBuild.
        firstSelectedButton.transform.parent.gameObject.SetActive(!consoleBuild);
        consoleFirstSelectedButton.transform.parent.gameObject.SetActive(consoleBuild);

        if (selectFirstButtonOnAwake)
        {
            SelectFirstButton();
        }
    }

    public void SelectFirstButton()
    {
        if (consoleBuild)
        {
            consoleFirstSelectedButton.Select();
        }

        else
        {
            firstSelectedButton.Select();
        }
    }

    public void SlotMenuToMainTransition()
    {
        if (consoleBuild)
        {
            slotMenuToMainConsole.Invoke();
        }

        else
        {
            slotMenuToMainPc.Invoke();
        }
    }
}
