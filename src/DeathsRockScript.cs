/*
 * Overrides the NPC interaction. The first press freezes the player, hides the HUD and opens the
 * dialogue box, and later presses only advance the dialogue. The text depends on the persistent
 * "totalCombatDefeats" count. A count of exactly 1 uses the first dialogue key. Any other count,
 * or no count at all, uses the second key, and when the count exists it is written over "$" in
 * that dialogue's first line.
 */
using UnityEngine;

public class DeathsRockScript : GenericNpcScript
{
    public override void ActualInteractionMethod()
    {
        // If in dialogue
        if (inDialogue == true)
        {
            // Continue to next dialogue window
            DialogueBoxButtonPressed();
            // Returning here stops the opening steps below from running again while a dialogue is
            // already shown.
            return;
        }

        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
        // Freeze the player
        inDialogue = true;

        NpcDialogueBoxFadeTextScript.ActivateObj();
        playerInteractionInputTip.DeactivateObj();

        CancelInvoke("AdjustInteractionInputPosition");

        // Find the correct dialogue to use from the npcDialogueStringKeyArray
        if (currentNpcDialogueBlock < npcDialogueStringKeyArray.Length)
        {
            var dialogueKey = npcDialogueStringKeyArray[currentNpcDialogueBlock];
        }
        else
        {
            // Use the default dialogue
            var dialogueKey = npcDialogueStringKeyArray[npcDialogueStringKeyArray.Length - 1];
        }

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("totalCombatDefeats") == true)
        {
            // Check if is first time dying
            if (int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["totalCombatDefeats"]) == 1)
            {
                // Both branches index the key array directly, so it must hold at least two keys.
                currentDialogueStringArray = GameMaster.SeparateDialogueString(npcDialogueStringKeyArray[0]);
            }
            else // Get the dialogue and replace with deaths
            {
                currentDialogueStringArray = GameMaster.SeparateDialogueString(npcDialogueStringKeyArray[1]);
                // With a stored count of "4", a first line reading "You fell $ times" becomes "You
                // fell 4 times". Only the first line is changed.
                currentDialogueStringArray[0] = currentDialogueStringArray[0].Replace("$", GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["totalCombatDefeats"]);
            }
        }
        else
        {
            currentDialogueStringArray = GameMaster.SeparateDialogueString(npcDialogueStringKeyArray[1]);
        }

        // Restarts at the first window of the chosen array before it is drawn.
        currentDialogueNumber = 0;
        UpdateDialogueText();
    }
}
