/*
 * Shows a two-line kami exchange. The main box appears at once; the secondary box is filled at
 * once but shown 1.5 s later through Invoke. The icon and line color come from indexing the
 * manager's arrays by the kami enum value. A voice sound plays only if the audio array is long
 * enough for that kami.
 */
using UnityEngine;
using TMPro;

public class InbetweenKamiParentScript : MonoBehaviour
{
    [SerializeField] GameObject mainDialogueObj;
    [SerializeField] TMP_Text mainText;
    [SerializeField] SpriteRenderer mainLine;
    [SerializeField] SpriteRenderer mainIcon;
    [SerializeField] GameObject secondaryDialogueObj;
    [SerializeField] SpriteRenderer secondaryLine;
    [SerializeField] SpriteRenderer secondaryIcon;
    [SerializeField] TMP_Text secondaryText;
    [SerializeField] KamiDialogueManagerScript kamiDialogueManagerScript;

    /// <summary>
    /// Holds the replying kami across the Invoke delay. If ActivateSecondaryTextBox is called twice
    /// within 1.5 s, both pending activations use the later kami and the later text.
    /// </summary>
    DataSingleton.Kami currentReplyKami;

    public void ActivateMainTextBox(string text, DataSingleton.Kami speakingKami)
    {
        mainText.text = text;
        // The sprite and color arrays are indexed with no bounds check, unlike the audio array
        // below.
        mainIcon.sprite = kamiDialogueManagerScript.kamiIconSpriteArray[(int)speakingKami];
        mainLine.color = kamiDialogueManagerScript.lineColorArray[(int)speakingKami];

        mainDialogueObj.SetActive(true);

        if (AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_inbetween_dialogue_array.Length > (int)speakingKami)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_inbetween_dialogue_array[(int)speakingKami], Camera.main.transform.position);
        }
    }

    public void ActivateSecondaryTextBox(string text, DataSingleton.Kami speakingKami)
    {
        secondaryText.text = text;
        secondaryIcon.sprite = kamiDialogueManagerScript.kamiIconSpriteArray[(int)speakingKami];
        secondaryLine.color = kamiDialogueManagerScript.lineColorArray[(int)speakingKami];
        currentReplyKami = speakingKami;

        // The string name must match ActuallyActivateSecondaryTextBox exactly, since Invoke finds
        // the method by name.
        Invoke("ActuallyActivateSecondaryTextBox", 1.5f);
    }

    public void ActuallyActivateSecondaryTextBox()
    {
        secondaryDialogueObj.SetActive(true);

        if (AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_inbetween_dialogue_array.Length > (int)currentReplyKami)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_inbetween_dialogue_array[(int)currentReplyKami], Camera.main.transform.position);
        }
    }
}
