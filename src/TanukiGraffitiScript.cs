/*
 * Hides this object on start unless the saved npcTanukiState key exists and parses to a value
 * above zero.
 */
using UnityEngine;

public class TanukiGraffitiScript : MonoBehaviour
{
    void Start()
    {
        if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState")
            || int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
