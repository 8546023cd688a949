/*
 * Picks which hand variation the menu shows, based on saved history data, one frame after the
 * object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuHandManager : MonoBehaviour

{
    public enum MenuHand
    {
        red,
        cyan,
        orange,
        purple,
        jade,
        blue,
        yellow,
        pink,
        brown,
        green,

        normal,
        secret
    }

    [SerializeField] private GameObject[] handVariationsArray;
    private string[] currentHistorySlotArray;

    private void OnEnable()
    {
        // Started by name, so the coroutine method must keep the name Coroutine.
        StartCoroutine("Coroutine");
    }

    private IEnumerator Coroutine()
    {
        // Waits one frame before reading the save data.
        yield return null;

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("historySlotsList"))
        {
            // Takes the text before the first '#' of the saved history list and splits it on '_';
            // element 3 holds '@'-separated player data.
            currentHistorySlotArray = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["historySlotsList"].Split(char.Parse("#"))[0].Split(char.Parse("_"));
        }

        else
        {
            currentHistorySlotArray = null;
        }

        MenuHand targetHand = MenuHand.normal;
        if (currentHistorySlotArray != null)
        {
            string[] playerDataStrings = currentHistorySlotArray[3].Split(char.Parse("@"));
            // Player data with more than 10 fields picks a hand: more than four slot fields
            // selects secret, otherwise field 9 is cast to MenuHand, so "3" gives purple. Shorter
            // data keeps normal.
            if (playerDataStrings.Length > 10)
            {
                if (currentHistorySlotArray.Length > 4)
                    targetHand = MenuHand.secret;
                else
                    targetHand = (MenuHand) int.Parse(playerDataStrings[9]);
            }
        }

        for (int i = 0; i < handVariationsArray.Length; i++)
        {
            // Only the object whose index equals the enum value stays active, so the array order
            // must match MenuHand, where normal is 10 and secret is 11.
            handVariationsArray[i].SetActive(i == (int)targetHand);
        }
    }
}
