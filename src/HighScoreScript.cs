/*
 * Shows a stored best time for one boss at startup. It builds the key "bestTimeLevel_" + bossColor
 * + level, reads that key from GameData.currentGameDataDictionary, and shows "n/a" when the key is
 * missing.
 */
using UnityEngine;
using TMPro;

public class HighScoreScript : MonoBehaviour
{
    [SerializeField] private TMP_Text highScoreText;

    [SerializeField] private string bossColor;
    [SerializeField] private int bossLevel;
    [SerializeField] private bool shouldConsiderBossFightLevel;

    private GameData gameData;

    void Awake()
    {
        // GameData is looked up in Awake and used in Start, so a GameData object must already be
        // loaded when this component wakes.
        gameData = FindObjectOfType<GameData>();
    }

    private void Start()
    {
        // The level comes from DataSingleton.BossFightLevel when the flag is set, and from the
        // serialized bossLevel otherwise. For example, color "X" with level 3 reads
        // "bestTimeLevel_X3".
        if(shouldConsiderBossFightLevel)
        {
            if (gameData.currentGameDataDictionary.ContainsKey("bestTimeLevel_" + bossColor + DataSingleton.BossFightLevel.ToString()))
            {
                highScoreText.text = gameData.currentGameDataDictionary["bestTimeLevel_" + bossColor + DataSingleton.BossFightLevel.ToString()];
            }
            else
            {
                highScoreText.text = "n/a";
            }
        }
        else
        {
            if (gameData.currentGameDataDictionary.ContainsKey("bestTimeLevel_" + bossColor + bossLevel.ToString()))
            {
                highScoreText.text = gameData.currentGameDataDictionary["bestTimeLevel_" + bossColor + bossLevel.ToString()];
            }
            else
            {
                highScoreText.text = "n/a";
            }
        }
    }
}
