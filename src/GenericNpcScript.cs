/*
 * Runs a talkable NPC. When the player enters the trigger, the NPC claims
 * InputHandler.CurrentInteractive and shows an input tip. The first interaction picks a dialogue
 * entry by currentNpcDialogueBlock, splits it into pages with GameMaster.SeparateDialogueString,
 * and Update then reveals each page one character at a time while resizing the box sprite to fit
 * the text. Later presses either finish revealing the page or move to the next page. Going past
 * the last page sets currentDialogueArrayHasEnded, and Update turns that into EndCurrentDialogue.
 * Leaving the trigger releases the interactive slot and can start a one-time Kami comment.
 */
using UnityEngine;
using TMPro;
using FMODUnity;

public class GenericNpcScript : MonoBehaviour, IInteractive
{
    [SerializeField] protected string kamiDialogueString;

    [SerializeField] protected EventReference npcDialogueEvent;

    [SerializeField] protected FadeTextScript playerInteractionInputTip; //only used when this is assigned

    /// <summary>
    /// Fallback reveal rate in characters per second, since Update multiplies elapsed seconds by
    /// the speed; at 22, half a second after a page starts shows 11 characters.
    /// </summary>
    private float defaultTextSpeed = 22;

    [SerializeField] protected FadeTextScript NpcDialogueBoxFadeTextScript;

    [SerializeField] protected string[] npcDialogueStringKeyArray;

    [SerializeField] protected TMP_Text targetDialogueTextToChange;

    [SerializeField] protected SpriteRenderer targetDialogueTextBox;

    /// <summary>
    /// Added to the rendered text width and height to get the box sprite size.
    /// </summary>
    [SerializeField] private Vector2 paddingVector = new Vector2(0.6f, 0.6f);

    [SerializeField] private Vector2 textBoxOffsets = new Vector2(-1.88f, 0.78f);

    /// <summary>
    /// Lower bound for the box size, so a short or empty page still gets a box of at least 0.5 by
    /// 0.8.
    /// </summary>
    [SerializeField] private Vector2 textBoxMinSizes = new Vector2(0.5f, 0.8f);

    protected float currentTextSpeed;

    /// <summary>
    /// Stays null until the first page is shown; while it is null, Update and
    /// DialogueBoxButtonPressed do no text or box work.
    /// </summary>
    protected string currentDialogueBoxString;

    protected string[] currentDialogueStringArray;

    /// <summary>
    /// Page index into currentDialogueStringArray; it can go one past the last page, which
    /// UpdateDialogueText treats as the end of the dialogue.
    /// </summary>
    protected int currentDialogueNumber;

    protected float startTime;

    protected bool currentDialogueArrayHasEnded = false; //set to false on start, the current array must end before "currentDialogueBoxString" is null and the dialog box texts can be changed or the transform resized again

    private Vector3 workVector;

    protected bool inDialogue;

    protected int currentNpcDialogueBlock = 0; //each element in NpcDialogueStringKeyArray represents one block of dialogue with a specific NPC, when "currentNpcDialogueBlock" is more than 0 and not above the maximum NpcDialogueStringKeyArray, the next element -in regards to "currentNpcDialogueBlock" changing- can be accessed

    /// <summary>
    /// Captured in Awake, before anything moves the tip, so AdjustInteractionInputPosition can put
    /// the tip back outside dialogue.
    /// </summary>
    protected Vector2 interactionInputDefaultPosition;

    protected bool kamiAlreadyCommented = false;

    protected virtual void OnEnable()
    {

    }

    protected virtual void Awake()
    {
        kamiAlreadyCommented = false;
        currentDialogueArrayHasEnded = false;
        inDialogue = false;
        if (playerInteractionInputTip != null)
        {
            // Local position, not world position, so the restored spot follows this NPC if it
            // moves.
            interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;
        }
    }

    // Start is called before the first frame update
    protected virtual void Start()
    {
        //set "currentTextSpeed" according to the setting found via TextLocalizationScript

        if (TextLocalizationScript.ReturnTargetKeyForCurrentLanguage("textspeed") != "[STRING NOT FOUND]")
        {
            // Reads the speed from the localization entry "textspeed" and parses it as a float;
            // the "[STRING NOT FOUND]" result marks a missing entry and selects the default.
            currentTextSpeed = float.Parse(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage("textspeed"));
        }

        else
        {
            currentTextSpeed = defaultTextSpeed;
        }

    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // When gameplay input is switched off while this NPC holds the interactive slot, it gives
        // up the slot, cancels any pending tip placement and fades the tip. Because of the
        // else-if, a dialogue still open is ended on the next frame, when the slot no longer
        // points here.
        if (InputHandler.CurrentInteractive == this && GameMaster.GameplayInputsAreActive == false)
        {
            InputHandler.CurrentInteractive = null;

            CancelInvoke("AdjustInteractionInputPosition");

            if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }
        }

        else if (inDialogue)
        {
            // Closes the dialogue once the player's interactive target has changed or the page
            // array has run out.
            if (InputHandler.CurrentInteractive != this || currentDialogueArrayHasEnded)
            {
                EndCurrentDialogue();
            }
        }

        if (currentDialogueBoxString != null)
        {
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // Example: speed 22 and 0.3 s since startTime gives 6 visible characters. The
                // value may overshoot the length on the last frame, which only means the whole
                // page shows.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * currentTextSpeed);
            }

            else
            {
                // Once the page is fully shown, the tip is scheduled to appear beside the box,
                // unless it is already visible or a placement is already pending.
                if (inDialogue && playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf == false && IsInvoking("AdjustInteractionInputPosition") == false)
                {
                    CallAdjustInteractionInputPosition();
                }
            }

            // Runs every frame while a page exists, so the box grows as more characters become
            // visible.
            AdjustIconSizeToFitText();
        }
    }

    public virtual void ActualInteractionMethod()
    {
        // The first press opens a dialogue. Any press while inDialogue is set goes to
        // DialogueBoxButtonPressed instead.
        if (inDialogue == false) //talking to NPC for the first time, refers to "currentNpcDialogueBlock"
        {
            //move all HUD elements down

            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);

            inDialogue = true;

            NpcDialogueBoxFadeTextScript.ActivateObj();

            if (playerInteractionInputTip != null)
            {
                playerInteractionInputTip.DeactivateObj();
            }

            CancelInvoke("AdjustInteractionInputPosition");

            string dialogueArrayIndex;

            // Past the end of the array, the last entry is reused. With 3 entries and a block of
            // 5, index 2 is shown again.
            if (currentNpcDialogueBlock < npcDialogueStringKeyArray.Length)
            {
                dialogueArrayIndex = npcDialogueStringKeyArray[currentNpcDialogueBlock];
            }

            else
            {
                dialogueArrayIndex = npcDialogueStringKeyArray[npcDialogueStringKeyArray.Length - 1];
            }

            ReadyNextDialogue(dialogueArrayIndex);
        }

        else
        {
            DialogueBoxButtonPressed();
        }
    }

    /// <summary>
    /// IInteractive entry point. It forwards to the virtual method so that subclasses can override
    /// the behaviour.
    /// </summary>
    public void PerformInteraction()
    {
        ActualInteractionMethod();
    }

    /// <summary>
    /// Each press works in two stages: if the page is still revealing, it shows the whole page at
    /// once; otherwise it moves to the next page.
    /// </summary>
    public virtual void DialogueBoxButtonPressed()
    {
        if (currentDialogueBoxString != null)
        {
            
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                targetDialogueTextToChange.maxVisibleCharacters = currentDialogueBoxString.Length;
            }

            else
            {
                currentDialogueNumber++;
                UpdateDialogueText();
            }
            
        }
    }

    public void CreateDialogueStringArray(string x)
    {
        // Resets the page counter and end flag, so a new array always starts at page 0.
        currentDialogueStringArray = GameMaster.SeparateDialogueString(x);

        currentDialogueArrayHasEnded = false;
        currentDialogueNumber = 0;
    }

    /// <summary>
    /// True only when on the last page and that page is fully revealed. For example, with 3 pages,
    /// page number 2 with all characters visible returns true.
    /// </summary>
    protected bool CheckIfReachedEndOfStringArray()
    {
        if (currentDialogueNumber >= currentDialogueStringArray.Length - 1 && targetDialogueTextToChange.maxVisibleCharacters >= currentDialogueBoxString.Length)
        {
            return true;
        }

        return false;
    }

    public virtual void UpdateDialogueText()
    {
        if (playerInteractionInputTip != null)
        {
            playerInteractionInputTip.DeactivateObj();
        }

        // After the last page, the end flag is set and the last text stays on screen; Update then
        // calls EndCurrentDialogue on the next frame.
        if (currentDialogueNumber >= currentDialogueStringArray.Length)
        {
            currentDialogueArrayHasEnded = true;
            return;
        }

        if (!npcDialogueEvent.IsNull)
        {
            AudioSingletonScript.Instance.PlayOneShot(npcDialogueEvent, transform.position);
        }

        currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];

        targetDialogueTextToChange.text = currentDialogueBoxString;

        startTime = Time.time;

        // Restarting the timer and hiding every character makes Update reveal the new page from
        // the start.
        targetDialogueTextToChange.maxVisibleCharacters = 0;
    }


    protected void AdjustIconSizeToFitText()
    {
        // Uses the size of the visible characters only, plus padding, clamped below by the
        // minimum. For example, 2.0 by 0.3 becomes 2.6 by 0.9, while a height of 0.1 gives 0.7 and
        // is raised to 0.8.
        workVector.Set(Mathf.Clamp(targetDialogueTextToChange.GetRenderedValues(true).x + paddingVector.x, textBoxMinSizes.x, float.MaxValue), Mathf.Clamp(targetDialogueTextToChange.GetRenderedValues(true).y + paddingVector.y, textBoxMinSizes.y, float.MaxValue), 0);

        targetDialogueTextBox.size = workVector;

        // Uses the full rendered width of the page, so the text does not slide while it reveals.
        // For example, a rect width of 6 and a text width of 4 give x = 1.
        workVector.Set((targetDialogueTextToChange.rectTransform.rect.width / 2) - (targetDialogueTextToChange.GetRenderedValues(false).x / 2), 0, 0);

        targetDialogueTextToChange.rectTransform.localPosition = workVector;

        // The box follows the text position plus fixed offsets.
        workVector.Set(targetDialogueTextToChange.transform.localPosition.x + textBoxOffsets.x, targetDialogueTextToChange.transform.localPosition.y + textBoxOffsets.y, 0);

        targetDialogueTextBox.transform.localPosition = workVector;
    }

    protected void CallAdjustInteractionInputPosition()
    {
        if (playerInteractionInputTip != null)
        {
            //disable current label
            playerInteractionInputTip.DeactivateObj();
        }

        // Cancelling before invoking keeps at most one placement pending. The tip stays hidden for
        // the 0.1 s until it reappears.
        CancelInvoke("AdjustInteractionInputPosition");

        Invoke("AdjustInteractionInputPosition", 0.1f);
    }

    public void AdjustInteractionInputPosition()
    {
        if (playerInteractionInputTip != null)
        {
            if (inDialogue)
            {
                //set the location of the interactive input to the same height as the text box, on its right
                workVector.Set(targetDialogueTextBox.bounds.center.x + (targetDialogueTextBox.size.x * 0.5f) * targetDialogueTextBox.transform.lossyScale.x + playerInteractionInputTip.textBoxSpriteRenderer.bounds.extents.x, targetDialogueTextBox.bounds.center.y, 0);

                playerInteractionInputTip.gameObject.transform.position = workVector;
            }

            else
            {
                workVector.Set(interactionInputDefaultPosition.x, interactionInputDefaultPosition.y, 0);

                playerInteractionInputTip.gameObject.transform.localPosition = workVector;
            }

            playerInteractionInputTip.ActivateObj();
        }
    }

    public virtual void ReadyNextDialogue(string nextDialogueIndex)
    {
        CreateDialogueStringArray(nextDialogueIndex);
        UpdateDialogueText();
    }

    public virtual void EndCurrentDialogue()
    {
        //move all HUD elements up
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true, false);

        // Cleared before the tip is placed below, so AdjustInteractionInputPosition takes its
        // non-dialogue branch and restores the default spot.
        inDialogue = false;

        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        // Reset so the next interaction can open a fresh dialogue.
        currentDialogueArrayHasEnded = false;

        if (playerInteractionInputTip != null)
        {
            if (InputHandler.CurrentInteractive != this)
            {
                CancelInvoke("AdjustInteractionInputPosition");
                playerInteractionInputTip.DeactivateObj();
            }

            else
            {
                AdjustInteractionInputPosition();
            }
        }
    }

    public virtual void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {

            // Re-checked every frame the player stays inside, so the NPC takes the slot back after
            // another object releases it, unless PetalsBorrowedTime is active or OwlBoy has
            // started to follow.
            if (InputHandler.CurrentInteractive != this && GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive == false && OwlBoyFollowScript.startedToFollow == false)
            {
                InputHandler.CurrentInteractive = this;

                CallAdjustInteractionInputPosition();
            }
        }
    }

    public virtual void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            // Only clears the slot if this NPC holds it, so another interactive's claim is left
            // untouched.
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }

            CancelInvoke("AdjustInteractionInputPosition");

            if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }

            // Runs at most once per object, since kamiAlreadyCommented is reset only in Awake.
            if (kamiDialogueString != "" && kamiAlreadyCommented == false)
            {
                kamiAlreadyCommented = true;

                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

}
