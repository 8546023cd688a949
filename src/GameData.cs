/*
 * Holds two public string-to-string dictionaries, one for current and one for persistent game
 * data, each created empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
    public Dictionary<string, string> currentGameDataDictionary = new Dictionary<string, string>();
    public Dictionary<string, string> persistentGameDataDictionary = new Dictionary<string, string>();

}
