/*
 * Plays a haiku screen in three timed phases that share startTime. First the background alpha
 * fades in along backgroundFadeCurve. Then the three text lines are revealed one after another by
 * animating the font face dilation along dilateCurve, and the input indicator appears. After that,
 * HaikuButtonPressed runs the curve backwards on all three lines together and invokes
 * transitionToHubSceneEvent. Each phase starts from its own flag and resets startTime.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Rendering.Universal;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HaikuScreenScript : MonoBehaviour
{
    [SerializeField] private GameMaster gameMaster;
    [SerializeField] private TMP_Text haikuText1;
    [SerializeField] private TMP_Text haikuText2;
    [SerializeField] private TMP_Text haikuText3;
    [SerializeField] private AnimationCurve dilateCurve;
    [SerializeField] private AnimationCurve backgroundFadeCurve;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private GameObject inputIndicatorObj;

    public UnityEvent transitionToHubSceneEvent;

    private string currentDialogueBoxString;
    private string[] dialogueStringArray;
    private float startTime;
    private bool startedShowingHaiku;
    private bool startedFadingBackgroundImage;
    private float dilateCurveDuration;
    private float fadeCurveDuration;
    /// <summary>
    /// Set while the lines are being hidden again after the button press.
    /// </summary>
    private bool isRegressing;

    private Color auxColor;
    private Material mat1;
    private Material mat2;
    private Material mat3;

    /// <summary>
    /// Counts revealed lines from 0 to 3, and also chooses which line is animating during the
    /// reveal phase.
    /// </summary>
    private int currentVisibleLinesOfHaiku;

    private void Awake()
    {
        startedFadingBackgroundImage = false;
        startedShowingHaiku = false;
        isRegressing = false;

        // Each curve's duration is the time of its last keyframe, so the curves are expected to
        // have at least one key.
        if (dilateCurve != null)
        {
            Keyframe lastFrame = dilateCurve[dilateCurve.length - 1];
            dilateCurveDuration = lastFrame.time;
        }
        if (backgroundFadeCurve != null)
        {
            Keyframe lastFrame = backgroundFadeCurve[backgroundFadeCurve.length - 1];
            fadeCurveDuration = lastFrame.time;
        }
    }

    private void OnEnable()
    {
        if (FindObjectOfType<Player>() != null)
        {
            FindObjectOfType<Player>().StartPlayerEnterArenaCinematic(1, 2.0f, false);
        }

        currentVisibleLinesOfHaiku = 0;
        // Each text gets its own material copy, so changing face dilation does not affect other
        // texts that share the font material. Dilation -1 starts every line fully hidden.
        mat1 = Instantiate(haikuText1.material);
        haikuText1.material = mat1;
        haikuText1.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);

        mat2 = Instantiate(haikuText2.material);
        haikuText2.material = mat2;
        haikuText2.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);

        mat3 = Instantiate(haikuText3.material);
        haikuText3.material = mat3;
        haikuText3.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);

        if (backgroundImage != null)
        {
            // Keeps the image's RGB and sets its alpha to 0, ready for the fade-in.
            auxColor = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0.0f);
            backgroundImage.color = auxColor;
        }
        FadeInBackgroundImage();
    }

    private void Update()
    {
        if (startedFadingBackgroundImage)
        {
            // Fade phase: alpha follows the curve at the elapsed time. Once the duration has
            // passed, or if there is no background image, alpha is set to 1 and the reveal phase
            // begins with a fresh startTime.
            if (Time.time < startTime + fadeCurveDuration && backgroundImage != null)
            {
                auxColor.a = backgroundFadeCurve.Evaluate(Time.time - startTime);
                backgroundImage.color = auxColor;
            }
            else
            {
                auxColor.a = 1.0f;
                if (backgroundImage != null)
                {
                    backgroundImage.color = auxColor;
                }
                startedFadingBackgroundImage = false;
                StartToShowHaiku();
            }
        }
        else if (startedShowingHaiku)
        {
            if (!isRegressing)
            {
                // Only one line animates at a time, chosen by the counter, and each branch returns
                // so the rest of the frame does nothing. With a 1 s curve, the lines finish about
                // 1 s, 2 s and 3 s after the reveal starts.
                if (Time.time < startTime + dilateCurveDuration)
                {
                    if (currentVisibleLinesOfHaiku == 0)
                    {
                        haikuText1.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate(Time.time - startTime));
                        return;
                    }
                    else if (currentVisibleLinesOfHaiku == 1)
                    {
                        haikuText2.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate(Time.time - startTime));
                        return;
                    }
                    else if (currentVisibleLinesOfHaiku == 2)
                    {
                        haikuText3.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate(Time.time - startTime));
                        return;
                    }
                }
                else
                {
                    // When a line's time is up, it is set fully visible, the counter advances and
                    // startTime is reset, so the next line's curve starts from zero.
                    if (currentVisibleLinesOfHaiku == 0)
                    {
                        haikuText1.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.0f);
                        currentVisibleLinesOfHaiku++;
                        startTime = Time.time;
                        return;
                    }
                    else if (currentVisibleLinesOfHaiku == 1)
                    {
                        haikuText2.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.0f);
                        currentVisibleLinesOfHaiku++;
                        startTime = Time.time;
                        return;
                    }
                    else if (currentVisibleLinesOfHaiku == 2)
                    {
                        // The last line does not reset startTime. The counter becomes 3, which no
                        // branch matches, so the screen waits with the indicator shown.
                        haikuText3.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.0f);
                        currentVisibleLinesOfHaiku++;
                        inputIndicatorObj.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                // Runs the curve backwards by evaluating it at the remaining time, so all three
                // lines go from the curve's end value back to its start value together.
                if (Time.time < startTime + dilateCurveDuration)
                {
                    haikuText1.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate((startTime + dilateCurveDuration) - Time.time));
                    haikuText2.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate((startTime + dilateCurveDuration) - Time.time));
                    haikuText3.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate((startTime + dilateCurveDuration) - Time.time));
                    return;
                }
                else
                {
                    // Fully hides every line again before invoking the transition event.
                    haikuText1.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);
                    haikuText2.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);
                    haikuText3.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1.0f);
                    transitionToHubSceneEvent.Invoke();
                    isRegressing = false;
                }
            }
        }
    }

    public void StartToShowHaiku()
    {
        startTime = Time.time;
        startedShowingHaiku = true;
    }

    /// <summary>
    /// Presses are ignored until all three lines are visible, and while the lines are already being
    /// hidden.
    /// </summary>
    public void HaikuButtonPressed()
    {
        if (currentVisibleLinesOfHaiku >= 3 && !isRegressing)
        {
            isRegressing = true;
            startTime = Time.time;
        }
    }

    private void FadeInBackgroundImage()
    {
        startTime = Time.time;
        startedFadingBackgroundImage = true;
    }

}
