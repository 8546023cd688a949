using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the localization file (shape in LocalizationScript.cs) from StreamingAssets into
/// LOCALIZATION[key][lang].
/// </summary>
public static class LocalizationData
{
    public const string LOCALIZATION_FILE_NAME = "Localization.json";

    public static Dictionary<string, Dictionary<string, string>> LOCALIZATION = new Dictionary<string, Dictionary<string, string>>();

    private static string[] languages = new string[0];

    public static string[] ReturnAllLanguagesArray()
    {
        return languages;
    }

    /// <summary>
    /// Replaces any table loaded before. A key listed twice keeps its last values.
    /// </summary>
    public static void _LoadLocalizationData()
    {
        string path = Path.Combine(Application.streamingAssetsPath, LOCALIZATION_FILE_NAME);
        LocalizationFileScript file = JsonUtility.FromJson<LocalizationFileScript>(File.ReadAllText(path));

        languages = file.languages;
        LOCALIZATION = new Dictionary<string, Dictionary<string, string>>();

        for (int i = 0; i < file.table.Length; i++)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int j = 0; j < file.table[i].values.Length; j++)
            {
                values[file.table[i].values[j].lang] = file.table[i].values[j].value;
            }
            LOCALIZATION[file.table[i].key] = values;
        }
    }
}
