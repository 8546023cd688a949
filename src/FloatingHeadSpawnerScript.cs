/*
 * Places the hub's head NPC and activates it, using spawn data saved in the game data
 * dictionaries. If the head has not been met yet, it is shown only while a revive is in progress,
 * at the saved spawn index. Otherwise, once the first kami has been met, the spawn trigger objects
 * are turned on. If it has been met, it appears at the saved index, or at 0 when none is saved.
 * The two statue methods save spawn 0 and the Introduction state before activating the head, so
 * its Awake reads them when it first runs.
 */
using System;
using UnityEngine;

public class FloatingHeadSpawnerScript : MonoBehaviour
{
    [SerializeField] private GameObject[] spawnTriggerObjs;
    [SerializeField] private FloatingHeadScript floatingHead;
    [SerializeField] private Vector3[] spawnPositions;
    [SerializeField] private Vector2 spawnPositionStatueLeft;
    [SerializeField] private Vector2 spawnPositionStatueRight;

    /// <summary>
    /// Index into spawnPositions. Saved values 12 and 13 are mapped to 0 and 5 before use.
    /// </summary>
    private int spawnIndex;

    public void SpawnFloatingHead()
    {
        if(!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead"))
        {
            if(DataSingleton.PlayerIsBeingRevived)
            {
                // Get the saved spawn point
                spawnIndex = Int32.Parse(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"]);
                // Before 1.2.1, since we added village_B as a spawn point, we need to change it
                if(spawnIndex == 12)
                {
                    spawnIndex = 0;
                }
                else if(spawnIndex == 13)
                {
                    spawnIndex = 5;
                }

                // The remapped index is written back, so later loads read the new value directly.
                floatingHead.transform.position = spawnPositions[spawnIndex];
                GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = spawnIndex.ToString();
                // Set before activation so that FloatingHeadScript's Awake sees it when choosing
                // small talk or retries dialogue.
                FloatingHeadScript.spawnPositionIndex = spawnIndex;
                floatingHead.gameObject.SetActive(true);
            }
            else
            {
                // Not revived and not met: the spawn triggers are enabled only after the first
                // kami has ever been met.
                if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFirstKamiEver"))
                {
                    for(int i = 0; i < spawnTriggerObjs.Length; ++i)
                    {
                        spawnTriggerObjs[i].SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Get the saved spawn point
            if(!GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("npcFloatingHeadSpawn"))
            {
                // Default spawn position
                spawnIndex = 0;
            }
            else
            {
                // Same mapping of saved indices as in the revive branch.
                spawnIndex = Int32.Parse(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"]);
                // Before 1.2.1, since we added village_B as a spawn point, we need to change it
                if(spawnIndex == 12)
                {
                    spawnIndex = 0;
                }
                else if(spawnIndex == 13)
                {
                    spawnIndex = 5;
                }
            }
            floatingHead.transform.position = spawnPositions[spawnIndex];
            GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = spawnIndex.ToString();
            FloatingHeadScript.spawnPositionIndex = spawnIndex;
            floatingHead.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only moves the head to the first spawn position. Nothing is saved and the head is not
    /// activated.
    /// </summary>
    public void SetFloatingHeadToStatue()
    {
        floatingHead.transform.position = spawnPositions[0];
    }

    /// <summary>
    /// Turns off every spawn trigger so the head is placed only once, then saves spawn 0 and
    /// Introduction before activating the head.
    /// </summary>
    public void SpawnFloatingHeadLeft()
    {
        for(int i = 0; i < spawnTriggerObjs.Length; ++i)
        {
            spawnTriggerObjs[i].SetActive(false);
        }
        floatingHead.transform.position = spawnPositionStatueLeft;
        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = 0.ToString();
        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"] = FloatingHeadScript.FloatingHeadState.Introduction.ToString();
        floatingHead.gameObject.SetActive(true);
        floatingHead.SetSurgeToTrue();
    }

    /// <summary>
    /// Same as SpawnFloatingHeadLeft, but uses the position on the statue's right side.
    /// </summary>
    public void SpawnFloatingHeadRight()
    {
        for(int i = 0; i < spawnTriggerObjs.Length; ++i)
        {
            spawnTriggerObjs[i].SetActive(false);
        }
        floatingHead.transform.position = spawnPositionStatueRight;
        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = 0.ToString();
        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"] = FloatingHeadScript.FloatingHeadState.Introduction.ToString();
        floatingHead.gameObject.SetActive(true);
        floatingHead.SetSurgeToTrue();
    }

}
