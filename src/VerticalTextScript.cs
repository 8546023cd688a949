/*
 * Turns a string into vertical text by putting a newline after every character, so "ab" becomes
 * "a\nb\n", with a trailing break.
 */
using UnityEngine;
using System.Text;

public static class VerticalTextScript
{
    public static string StringToVerticalTextString(string stringToChange)
    {
        var sb = new StringBuilder(stringToChange.Length * 2);
        for (int i = 0; i < stringToChange.Length; i++)
        {
            sb.Append(stringToChange[i]).Append("\n");
        }
        string targetString = sb.ToString();
        return targetString;
    }
}
