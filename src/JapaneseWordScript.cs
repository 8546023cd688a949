/*
 * Captures the text component's initial string as a key in Awake, and each time the object is
 * enabled replaces the text with that key's "ja" entry.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class JapaneseWordScript : MonoBehaviour
{
    [SerializeField] private TMP_Text text;

    private string keyText;

    private void Awake()
    {
        keyText = text.text;
    }

    private void OnEnable()
    {
        text.text = TextLocalizationScript.ReturnTargetKeyForTargetLanguage(keyText, "ja");
    }
}
