/*
 * Shows a multi-page warning for each kami not yet defeated, and lets the player page through it
 * by holding the basic attack input. OnEnable swaps each undefeated kami's default knot trigger
 * for its warning trigger. StartWarning freezes gameplay and loads the text, and Update shows the
 * hold prompt after a delay and turns a page on each full hold. EndWarning fades everything out
 * and resumes play, and Deactivate runs two seconds later to restore the triggers and turn this
 * object off. The two trigger arrays are parallel and indexed by kami enum value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DifficultyWarningScript : MonoBehaviour
{
    [SerializeField]
    private GameObject warningObj;
    [SerializeField]
    private float inputHoldTimeToSkip = 1f;
    [SerializeField]
    private float inputDelay = 1f;
    [SerializeField]
    private GameObject[] warningTriggerArray;
    [SerializeField]
    private GameObject[] defaultKnotTriggerArray;
    [SerializeField]
    private GameObject inputObj;
    [SerializeField]
    private Image skipProgressImage;
    [SerializeField]
    private TMP_Text targetText;
    [SerializeField]
    private string warningTextString;
    [SerializeField]
    private FadeTextScript fadeTextScript;
    [SerializeField]
    private FadeTextScript fadeBackgroundScript;
    [SerializeField]
    private FadeTextScript fadeInputScript;

    /// <summary>
    /// One timestamp serves two timers: the delay before the prompt appears and the start of the
    /// current hold.
    /// </summary>
    private float inputHoldTimeStart;
    private bool warningActive;
    private bool skipping;
    private string[] textString;
    private int currentTextBlock;

    private void OnEnable()
    {
        for (int i = 0; i < warningTriggerArray.Length; i++)
        {
            // Index i doubles as the kami enum value, so both arrays follow that enum's order and
            // defaultKnotTriggerArray must be at least as long as warningTriggerArray.
            bool result = !DataSingleton.defeatedKamiList.Contains((DataSingleton.Kami)i);

            warningTriggerArray[i].SetActive(result);

            if (result)
            {
                defaultKnotTriggerArray[i].SetActive(false);
            }
        }
    }


    private void Update()
    {
        if (warningActive)
        {
            // The prompt appears inputDelay seconds after the warning starts or after the last
            // page turn, since both reset inputHoldTimeStart.
            if (!inputObj.activeSelf && Time.time >= inputHoldTimeStart + inputDelay)
            {
                inputObj.SetActive(true);
                skipProgressImage.fillAmount = 0f;
                inputHoldTimeStart = Time.time;
            }
        }

        if (inputObj.activeSelf)
        {
            if (GameMaster.playerStaticRef.InputHandler.IsHoldingBasicAttackInput)
            {
                // The first held frame only starts the timer; the page turns once the hold has
                // lasted inputHoldTimeToSkip.
                if (!skipping)
                {
                    skipping = true;
                    inputHoldTimeStart = Time.time;
                }
                else if (Time.time >= inputHoldTimeStart + inputHoldTimeToSkip)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.buttonCancelBlackMenu, Camera.main.transform.position);

                    // With three blocks, successive holds move the index 0→1→2, and the next full
                    // hold on block 2 ends the warning.
                    if (currentTextBlock < textString.Length - 1)
                    {
                        currentTextBlock++;

                        fadeTextScript.SetFadeCurveTimeToStart();
                        targetText.text = textString[currentTextBlock];
                        skipping = false;
                        inputHoldTimeStart = Time.time;
                    }
                    else
                    {
                        EndWarning();
                    }

                    // Hiding the prompt makes the next page wait inputDelay again; after
                    // EndWarning it stays hidden because warningActive is now false.
                    inputObj.SetActive(false);
                }

                // Fill shows hold progress: with inputHoldTimeToSkip 1 and 0.25 s held it is 0.25,
                // and InverseLerp clamps it to 0..1.
                skipProgressImage.fillAmount = Mathf.InverseLerp(inputHoldTimeStart, inputHoldTimeStart + inputHoldTimeToSkip, Time.time);
            }
            else
            {
                // Releasing early discards the progress, so the next hold starts from zero.
                skipProgressImage.fillAmount = 0f;
                skipping = false;
            }
        }
    }

    public void StartWarning()
    {
        // Starts the delay before the skip prompt appears.
        inputHoldTimeStart = Time.time;
        warningActive = true;
        warningObj.SetActive(true);

        GameMaster.GameplayInputsAreActive = false;

        GameMaster.gameMasterStaticRef.StopClockTimer();
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);

        GameMaster.gameCanBePaused = false;

        // The first block is shown at once, so the split must yield at least one block.
        textString = GameMaster.SeparateDialogueString(warningTextString);
        currentTextBlock = 0;

        targetText.text = textString[0];

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.buttonCancelBlackMenu, Camera.main.transform.position);
    }

    private void EndWarning()
    {
        // Passing false keeps these objects active after they fade out; Deactivate hides them
        // later.
        fadeTextScript.SetIsRegressingToTrue(false);
        fadeInputScript.SetIsRegressingToTrue(false);
        fadeBackgroundScript.SetIsRegressingToTrue(false);

        warningActive = false;
        VirtualCameraScript.Instance.gameObject.SetActive(false);

        GameMaster.playerStaticRef.ResumeClockAndInputs();

        GameMaster.gameCanBePaused = false;

        Invoke("Deactivate", 2f);

        // Stores in persistent data that this warning has been shown.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["dynamicDifficultyWarning"] = "1";
    }

    public void Deactivate()
    {
        GameMaster.gameCanBePaused = true;
        warningObj.SetActive(false);
        inputObj.SetActive(false);

        // Every warning trigger goes off, and each undefeated kami's default knot trigger comes
        // back.
        for (int i = 0; i < warningTriggerArray.Length; i++)
        {
            warningTriggerArray[i].SetActive(false);
            defaultKnotTriggerArray[i].SetActive(!DataSingleton.defeatedKamiList.Contains((DataSingleton.Kami)i));
        }

        this.gameObject.SetActive(false);
    }
}
