/*
 * Data shapes for a localization table: a list of language codes plus entries that map each key to
 * per-language values.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class LocalizationValue
{
    public string lang;
    public string value;
}

[Serializable]
public class LocalizationMapping
{
    public string key;
    public LocalizationValue[] values;
}

public class LocalizationFileScript
{
    public string[] languages;
    public LocalizationMapping[] table;
}
