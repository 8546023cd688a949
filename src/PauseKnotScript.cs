/*
 * Pause-menu skill picker. It shows one icon per defeated kami, dims those whose skill is not
 * unlocked, and moves a selection indicator up or down with wraparound. Moving the selection fades
 * out the previous kami's input panel. For an unlocked skill it points the pause menu's video
 * player at that skill's clip in StreamingAssets, shows its input panel and fades the video in; a
 * locked skill fades the video out. Icon slots follow defeatedKamiList order, while the sprite,
 * video and input arrays are indexed by the kami enum value.
 */
using UnityEngine;

public class PauseKnotScript : MonoBehaviour
{
    // GameObjects
    // SpriteRenderer components
    [SerializeField] private SpriteRenderer[] skillIconArray;
    /// <summary>
    /// Indexed by the kami value cast to int, not by slot position.
    /// </summary>
    [SerializeField] private Sprite[] skillIconSpritesArray;
    [SerializeField] private GameObject upAndDownArrowsObj;
    [SerializeField] private SpriteRenderer selectSkillsArrow;
    [SerializeField] private GameObject selectedSkillIndicator;

    // Animations
    [SerializeField] private string[] skillVideoArray;

    // Public fields
    public static int selectedSkillIndex;

    // Private fields
    private int maxSkillIndex;
    private bool selectingSkills;

    // Color Gradient fields
    [SerializeField] private float skillGemDisabledColorValue = 0.3f;

    // Inner Scripts
    private PauseMenuScript pauseMenuScript;

    // Previously selected kami tracking
    private int lastSelectedKamiIndex;

    private void OnEnable()
    {
        // Count is read before the null check below, so defeatedKamiList must exist here. With an
        // empty list, maxSkillIndex and selectedSkillIndex become -1.
        maxSkillIndex = DataSingleton.defeatedKamiList.Count - 1;
        selectedSkillIndex = maxSkillIndex;
        selectingSkills = false;

        int tempMaxKamis = 0;

        // tempMaxKamis sets how many icon slots are shown; the remaining slots are disabled.
        if (DataSingleton.defeatedKamiList != null && DataSingleton.defeatedKamiList.Count > 0)
        {
            tempMaxKamis = DataSingleton.defeatedKamiList.Count;
        }

        Color newGemColor = Color.white;
        for (int i = 0; i < skillIconArray.Length; i++)
        {
            // Turn on/off icon sprite renderer
            if (i < tempMaxKamis)
            {
                skillIconArray[i].enabled = true;

                // Update icon sprites
                skillIconArray[i].sprite = skillIconSpritesArray[(int)DataSingleton.defeatedKamiList[i]];

                // Update gem color gradient
                if (DataSingleton.unlockedSkillList.Contains(DataSingleton.defeatedKamiList[i]))
                {
                    newGemColor.r = 1f;
                    newGemColor.g = 1f;
                    newGemColor.b = 1f;
                }

                else
                {
                    newGemColor.r = skillGemDisabledColorValue;
                    newGemColor.g = skillGemDisabledColorValue;
                    newGemColor.b = skillGemDisabledColorValue;
                }

                skillIconArray[i].color = newGemColor;
            }

            else
            {
                skillIconArray[i].enabled = false;
            }
        }
    }

    private void Awake()
    {
        // Finds the pause menu once; every selection method below relies on this reference.
        pauseMenuScript = FindObjectOfType<PauseMenuScript>();
    }

    private void UpdateSkillIndicatorPosition()
    {
        // Converts the selected slot to its kami value, which indexes the video and input arrays.
        int targetSkillIndex = (int)DataSingleton.defeatedKamiList[selectedSkillIndex];

        selectedSkillIndicator.transform.position = skillIconArray[selectedSkillIndex].transform.position;
        // Fades out the input panel of the kami selected before the move. lastSelectedKamiIndex is
        // set by SelectSkillUp and SelectSkillDown and is 0 before any move.
        pauseMenuScript.skillInputArray[lastSelectedKamiIndex].SetIsRegressingToTrue();

        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.defeatedKamiList[selectedSkillIndex]))
        {
            // Get current video player
            string videoFileName = System.IO.Path.Combine(Application.streamingAssetsPath, skillVideoArray[targetSkillIndex]);
            pauseMenuScript.videoPlayer.url = videoFileName;

            pauseMenuScript.skillInputArray[targetSkillIndex].ActivateObj();

            // The fade-in starts only if the video panel is hidden or fading out, so an already
            // visible panel is not restarted.
            if (!pauseMenuScript.videoPlayerFadeScript.gameObject.activeSelf || pauseMenuScript.videoPlayerFadeScript.CheckIfIsRegressing())
            {
                pauseMenuScript.videoPlayerFadeScript.ActivateObj();
            }

            // Prepare starts loading the newly set URL.
            pauseMenuScript.videoPlayer.Prepare();
        }

        else
        {
            if (pauseMenuScript.videoPlayerFadeScript.gameObject.activeSelf)
            {
                pauseMenuScript.videoPlayerFadeScript.SetIsRegressingToTrue();
            }
        }
    }

    public void EnterIsSelectingSkill()
    {
        if (!selectingSkills)
        {
            int targetSkillIndex = (int)DataSingleton.defeatedKamiList[selectedSkillIndex];

            selectingSkills = true;

            upAndDownArrowsObj.SetActive(true);
            selectSkillsArrow.flipX = false;

            selectedSkillIndicator.SetActive(true);
            UpdateSkillIndicatorPosition();
        }
    }

    public void LeaveIsSelectingSkill()
    {
        if (selectingSkills)
        {
            int targetSkillIndex = (int)DataSingleton.defeatedKamiList[selectedSkillIndex];

            selectingSkills = false;

            upAndDownArrowsObj.SetActive(false);
            selectSkillsArrow.flipX = true;

            selectedSkillIndicator.SetActive(false);

            // Fades out the current kami's input panel only if it is showing, then does the same
            // for the video panel.
            if (pauseMenuScript.skillInputArray[targetSkillIndex].gameObject.activeSelf)
            {
                pauseMenuScript.skillInputArray[targetSkillIndex].SetIsRegressingToTrue();
            }

            if (pauseMenuScript.videoPlayerFadeScript.gameObject.activeSelf)
            {
                pauseMenuScript.videoPlayerFadeScript.SetIsRegressingToTrue();
            }
        }
    }

    public void SelectSkillUp()
    {
        // Records the kami being left so UpdateSkillIndicatorPosition can fade out its input
        // panel.
        lastSelectedKamiIndex = (int)DataSingleton.defeatedKamiList[selectedSkillIndex];

        // Wraps from the last slot to 0; with three defeated kami the index goes 2 → 0.
        if (selectedSkillIndex >= maxSkillIndex)
        {
            selectedSkillIndex = 0;
        }

        else
        {
            selectedSkillIndex++;
        }

        UpdateSkillIndicatorPosition();
    }

    public void SelectSkillDown()
    {
        lastSelectedKamiIndex = (int)DataSingleton.defeatedKamiList[selectedSkillIndex];

        // Wraps from 0 to the last slot; with three defeated kami the index goes 0 → 2.
        if (selectedSkillIndex <= 0)
        {
            selectedSkillIndex = maxSkillIndex;
        }

        else
        {
            selectedSkillIndex--;
        }

        UpdateSkillIndicatorPosition();
    }

    public void SetSelectSkillsActiveState(bool state)
    {
        // Shows or hides only the arrow's object; selectingSkills is left unchanged.
        selectSkillsArrow.gameObject.SetActive(state);
    }
}
