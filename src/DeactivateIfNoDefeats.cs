/*
 * Hides its object on Awake unless the game is in Debug mode or the persistent save holds a
 * totalCombatDefeats entry.
 */
using UnityEngine;

public class DeactivateIfNoDefeats : MonoBehaviour
{
    private void Awake() {

        if (gameObject != null && DataSingleton.CurrentGameMode != DataSingleton.GameMode.Debug && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("totalCombatDefeats")) {
            
            gameObject.SetActive(false);
        }
    }
}
