using UnityEngine;
using UnityEngine.UI;
using TMPro;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
public class NumberOfTriesTextScript : MonoBehaviour
{
    // No need to initialize, gets set in the Inspector.
    [SerializeField] private TMP_Text numberOfTries;
    /// <summary>
    /// The save key is "numberOfTries_" followed by the colour and then the level, for example
    /// colour "red" with level 4 gives "numberOfTries_red4".
    /// </summary>
    [SerializeField] private int bossLevel; // Used to query gameData in the form of the appropriate string.
    [SerializeField] private string bossColor; // Used to query gameData in the form of the appropriate string.
    
    private GameData gameData;
    
    /// <summary>
    /// Called before Start
    /// </summary>
    private void Awake()
    {
        // Getting references
        gameData = FindObjectOfType<GameData>(); // This needs to be fetched fast since it needs to be quried in Start.
    }
    
    /// <summary>
    /// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        // Setting the appropriate text.
        // Retrieving necessary data, if it exists. Make sure it does.
        if (gameData.currentGameDataDictionary.ContainsKey("numberOfTries_" + bossColor + bossLevel.ToString()))
        {
            // The shown level is bossLevel divided by two with integer division, so values 4 and 5
            // both display as lv.2.
            numberOfTries.text = gameData.currentGameDataDictionary[("numberOfTries_" + bossColor + bossLevel.ToString())] + " (lv." + (bossLevel / 2).ToString() + ")";
        }
        else
            numberOfTries.text = "0" + " (lv." + (bossLevel / 2).ToString() + ")";
    }
}
