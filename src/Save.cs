/*
 * Serializable plain data holding an integer and two jump-input strings.
 */
using UnityEngine;

[System.Serializable]

public class Save 
{
    public int SavedInteger;

    public string SavedJumpInputGamepad;
    public string SavedJumpInputKeyboard;
}
