/*
 * In Awake, shows the permanent lanterns and hides the pile when the saved npcTanukiState is 3 or
 * more; otherwise, including when the key is absent, it does the reverse.
 */
using UnityEngine;

public class TanukiLanternsManager : MonoBehaviour
{
    [SerializeField] private GameObject[] permanentLanterns;

    [SerializeField] private GameObject pileOfLanternsParentObj;

    private void Awake()
    {
        // In TanukiScript's enum, 3 is post_achievement; int.Parse throws if the stored text is
        // not an integer.
        if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState")
            && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) >= 3)
        {
            for (int i = 0; i < permanentLanterns.Length; i++)
            {
                permanentLanterns[i].SetActive(true);
            }

            pileOfLanternsParentObj.SetActive(false);
        }
        else
        {
            for (int i = 0; i < permanentLanterns.Length; i++)
            {
                permanentLanterns[i].SetActive(false);
            }

            pileOfLanternsParentObj.SetActive(true);
        }        
    }
}
