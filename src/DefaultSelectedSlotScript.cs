/*
 * Gives focus to the save-slot button whose index is stored under defaultSelectedSlot in
 * persistent data, if that entry exists and its button is active in the hierarchy; otherwise it
 * selects the button at index 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DefaultSelectedSlotScript : MonoBehaviour
{
    [SerializeField] private Button[] buttons;

    public void SelectSlotButton() {

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("defaultSelectedSlot")) {

            int workInt = int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["defaultSelectedSlot"]);
            
            if (buttons[workInt].gameObject.activeInHierarchy) {

                buttons[workInt].Select();
            }
            else {
                
                buttons[1].Select();
            }
        }
        else {
            
            buttons[1].Select();
        }

        
    }
}
