/*
 * Shows the running and best streak for the rope or weasels minigame. The current streak lives in
 * the static string genericMinigameStreak, which Update copies into the text whenever the two
 * differ. OnEnable resets the streak to "0" and reads the best score from persistent data.
 */
using TMPro;
using UnityEngine;

public class MinigameScoreUI : MonoBehaviour
{
    [SerializeField]
    private TMP_Text currentStreakText;
    [SerializeField]
    private TMP_Text bestStreakText;
    [SerializeField]
    private FadeTextScript fadeText;

    public static MinigameScoreType currentMinigameScore;

    public static string genericMinigameStreak;

    private void OnEnable()
    {
        genericMinigameStreak = "0";
        currentStreakText.text = genericMinigameStreak;
        // Each type reads its own persistent record key and shows 0 when none is saved. Any other
        // type leaves bestStreakText unchanged.
        if (currentMinigameScore == MinigameScoreType.rope)
        {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("minigameRecordRope"))
            {
                bestStreakText.text = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["minigameRecordRope"].ToString();
            }
            else
            {
                bestStreakText.text = "0";
            }
        }
        else if (currentMinigameScore == MinigameScoreType.weasels)
        {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("minigameRecordParry"))
            {
                bestStreakText.text = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["minigameRecordParry"].ToString();
            }
            else
            {
                bestStreakText.text = "0";
            }
        }
    }
    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // Compares first, so the text is assigned only on a change.
            if (currentStreakText.text != genericMinigameStreak)
            {
                currentStreakText.text = genericMinigameStreak;
            }
        }
    }
    public void Deactivate()
    {
        fadeText.SetIsRegressingToTrue(true);
    }
    public enum MinigameScoreType
    {
        rope,
        weasels
    }
}
