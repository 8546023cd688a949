/*
 * Base dialogue box that types out a page of text character by character and resizes its sprite
 * background to fit. CreateDialogueStringArray splits the source into pages and resets to the
 * first page; UpdateDialogueText then shows the current page and restarts the reveal. A press
 * first completes the page and then advances. Moving past the last page sets
 * currentDialogueArrayHasEnded for subclasses to act on.
 */
using UnityEngine;
using TMPro;

public class DialogueBoxScript : MonoBehaviour { //this is the parent class for the sign and kami dialogue box and Jade's Cave Scroll

    [SerializeField] protected TMP_Text targetDialogueTextToChange;
    [SerializeField] protected SpriteRenderer targetDialogueTextBox;
    [SerializeField] private float textSpeed = 5f;
    [SerializeField] private Vector2 paddingVector = new Vector2(.6f, .6f);
    [SerializeField] private Vector2 textBoxOffsets = new Vector2(-1.88f, -0.01f);
    [SerializeField] private Vector2 textBoxMinimumSizeVector = new Vector2(.5f, .85f);

    protected GameMaster gameMaster;

    private string currentDialogueBoxString;
    private string[] currentDialogueStringArray;

    private int currentDialogueNumber;

    private float startTime;

    private bool canShowText;

    protected bool currentDialogueArrayHasEnded;

    private Vector3 workVector;

    protected virtual void Awake() {

        gameMaster = FindObjectOfType<GameMaster>();

        canShowText = false;
    }

    protected virtual void Update() {

        if (canShowText) {

            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length) {

                // textSpeed is characters per second: at 5, 2 s after startTime shows 10
                // characters. The value may pass the length, which ends the growth.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * textSpeed);
            }

            AdjustIconSizeToFitText();
        }
    }

    public void DialogueBoxButtonPressed() {
        
        if (canShowText) {

            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length) {
                
                targetDialogueTextToChange.maxVisibleCharacters = currentDialogueBoxString.Length;
            }
            else {

                currentDialogueNumber++;
                UpdateDialogueText();
            }
        }
    }

    public void CreateDialogueStringArray(string x) {

        currentDialogueStringArray = GameMaster.SeparateDialogueString(x);
        currentDialogueArrayHasEnded = false;

        currentDialogueNumber = 0;
    }
    
    protected bool CheckIfReachedEndOfStringArray() {

        // True only on the last page once it is fully shown; with 3 pages, that is page index 2
        // with every character visible.
        if (currentDialogueNumber >= currentDialogueStringArray.Length - 1 && targetDialogueTextToChange.maxVisibleCharacters >= currentDialogueBoxString.Length) {
            
            return true;
        }
        else {

            return false;
        }
    }

    public void UpdateDialogueText() {

        // Past the last page only the flag changes, so the last page stays on screen and
        // canShowText stays true.
        if (currentDialogueNumber >= currentDialogueStringArray.Length) {

            currentDialogueArrayHasEnded = true;
            return;
        }

        currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];
        targetDialogueTextToChange.text = currentDialogueBoxString;
        startTime = Time.time;
        targetDialogueTextToChange.maxVisibleCharacters = 0; //sets the current visible characters to zero
        canShowText = true;
    }

    private void AdjustIconSizeToFitText() {

        // Width uses only the visible characters, so the box widens as text appears; height uses
        // all characters, so it fits the full page from the start. Each side is at least
        // textBoxMinimumSizeVector.
        workVector.Set(Mathf.Clamp(targetDialogueTextToChange.GetRenderedValues(true).x + paddingVector.x, textBoxMinimumSizeVector.x, float.MaxValue), Mathf.Clamp(targetDialogueTextToChange.GetRenderedValues(false).y + paddingVector.y, textBoxMinimumSizeVector.y, float.MaxValue), 0); //I need both the left and right padding to add up to 1 in order for the sign to start from it's offset spot
        targetDialogueTextBox.size = workVector;

        // Offset by half the unused rect width; a rect 10 wide holding text 4 wide gives x = 3.
        workVector.Set((targetDialogueTextToChange.rectTransform.rect.width / 2f) - (targetDialogueTextToChange.GetRenderedValues(false).x / 2f), 0, 0);
        targetDialogueTextToChange.rectTransform.localPosition = workVector;

        workVector.Set(targetDialogueTextToChange.transform.localPosition.x + textBoxOffsets.x, targetDialogueTextToChange.transform.localPosition.y + textBoxOffsets.y, 0);
        // The background follows the text's new position, shifted by textBoxOffsets.
        targetDialogueTextBox.transform.localPosition = workVector;
    }
}
