/*
 * Plays an ending cutscene by syncing a streamed video with an FMOD audio event, then either runs
 * the credits or returns to the main menu. PlayEndingCutscene sets the clip URL and prepares it.
 * Once preparation completes the audio starts, and WaitForAudioStart begins the video only when
 * the audio reports PLAYING. Update drives hold-to-skip and watches the audio; the video's end, a
 * full skip or stopped audio all lead to CutsceneFinish, which acts once. When no ending
 * achievement is saved yet, the credits screens run as a timed countdown in Update; otherwise the
 * main menu loads after five seconds.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class EndingVideoPlayer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objsToDeactivate;
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private string[] endingClips;
    [SerializeField]
    private GameObject[] endingBottomFlairs;
    [SerializeField]
    private FMODUnity.EventReference[] endingAudios;
    [SerializeField]
    private RawImage videoPlayerImage;
    [SerializeField]
    private GameObject creditsParentObj;
    [SerializeField]
    private FadeTextScript[] creditsScreensArray;
    [SerializeField]
    private float[] creditsScreenSingleDurationArray;
    [SerializeField]
    private GameObject finalBlackPanelObj;
    [SerializeField]
    private FmodEventInstanceScript sceneEventInstanceScript;

    /// <summary>
    /// Guards CutsceneFinish so the several end paths finish the cutscene only once.
    /// </summary>
    private bool videoEnded;

    private Ending currentEnding;

    /// <summary>
    /// Countdown index for the credits; -99 keeps the credits branch in Update idle until
    /// CutsceneFinish sets it to the screen count.
    /// </summary>
    private int currentCreditsSceneIndex = -99;
    private float lastCreditsScreenTime;
    [SerializeField]
    private float skipCutsceneRegressRate = 1f;
    [SerializeField]
    private float skipCutsceneDuration = 1.5f;

    private FMOD.Studio.EventInstance cutsceneAudioInstance;
    /// <summary>
    /// True only when this ending's achievement key is already saved, meaning the ending was seen
    /// before.
    /// </summary>
    private bool cutsceneCanBeSkipped;
    private string achievementString;

    /// <summary>
    /// While true the skip counter drains and the skip input is ignored until the counter reaches
    /// zero.
    /// </summary>
    private bool skipCutsceneCounterRegressing;
    private float skipCutsceneCounter;
    [SerializeField]
    private Image skipCutsceneIndicator;

    public enum Ending
    {
        INSURGENT,
        HONOR,
        ACCEPTANCE
    }

    private void Awake()
    {
        for (int i = 0; i < creditsScreensArray.Length; i++)
        {
            creditsScreensArray[i].DeactivateObj();
        }

        // The image stays hidden and the render texture black until the video starts, so no stale
        // frame shows.
        videoPlayerImage.enabled = false;

        ClearRenderTexture();

        skipCutsceneIndicator.fillAmount = 0f;
    }

    private void OnEnable()
    {
        for (int i = 0; i < objsToDeactivate.Length; i++)
        {
            objsToDeactivate[i].SetActive(false);
        }

        sceneEventInstanceScript.ReleaseEventInstances();
    }

    private void Update()
    {
        // Trace with three credits screens: the index starts at 3 and each step waits
        // creditsScreenSingleDurationArray[index + 1]. At 3, screen 2 appears and the in-between
        // music loads; at 2, screen 1 appears and screen 2 fades out; at 1, screen 0 appears and
        // screen 1 fades; at 0 the black panel shows; at -1 the main menu loads. The index then
        // drops to -2, which stops the countdown. The duration array therefore needs the screen
        // count plus two entries, and screens play last to first.
        if (creditsParentObj.activeSelf && currentCreditsSceneIndex >= -1)
        {
            if (Time.time >= lastCreditsScreenTime + creditsScreenSingleDurationArray[currentCreditsSceneIndex + 1])
            {
                lastCreditsScreenTime = Time.time;

                if (currentCreditsSceneIndex == -1)
                {
                    GameMaster.gameMasterStaticRef.LoadMainMenuScene();
                }
                else if (currentCreditsSceneIndex == 0)
                {
                    finalBlackPanelObj.SetActive(true);
                }
                else
                {
                    creditsScreensArray[currentCreditsSceneIndex - 1].ActivateObj();

                    if (currentCreditsSceneIndex < creditsScreensArray.Length)
                    {
                        creditsScreensArray[currentCreditsSceneIndex].SetIsRegressingToTrue();
                    }
                    if (currentCreditsSceneIndex == creditsScreensArray.Length)
                    {
                        if (FindObjectOfType<MusicManagerScript>() != null)
                        {
                            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.inbetweenMusic, true);
                        }
                    }
                }

                currentCreditsSceneIndex--;
            }
        }

        if (!videoEnded)
        {
            if (videoPlayer.isPlaying)
            {
                if (!skipCutsceneCounterRegressing)
                {
                    if (cutsceneCanBeSkipped && GameMaster.gameMasterStaticRef.InputHandler.CancelCutscene)
                    {
                        // Holding cancel fills the counter in unscaled seconds; reaching
                        // skipCutsceneDuration (1.5 s by default) skips the cutscene.
                        skipCutsceneCounter += Time.unscaledDeltaTime;

                        if (skipCutsceneCounter >= skipCutsceneDuration)
                        {
                            skipCutsceneCounter = 0f;

                            if (cutsceneAudioInstance.isValid())
                            {
                                // ALLOWFADEOUT lets the audio fade rather than cut off.
                                cutsceneAudioInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                            }

                            CutsceneFinish();
                        }
                    }
                    else if (skipCutsceneCounter > 0f)
                    {
                        // Releasing with partial progress starts a gradual drain instead of
                        // dropping the counter to zero at once.
                        skipCutsceneCounterRegressing = true;
                    }
                }
                else
                {
                    // With regress rate 1, 0.9 s of progress takes 0.9 s to drain.
                    skipCutsceneCounter -= Time.unscaledDeltaTime * skipCutsceneRegressRate;

                    if (skipCutsceneCounter <= 0f)
                    {
                        skipCutsceneCounter = 0f;
                        skipCutsceneCounterRegressing = false;
                    }
                }

                skipCutsceneIndicator.fillAmount = Mathf.InverseLerp(0f, skipCutsceneDuration, skipCutsceneCounter);

                // The cutscene also ends when the audio is stopping or stopped, even if the video
                // still has frames.
                if (cutsceneAudioInstance.isValid())
                {
                    cutsceneAudioInstance.getPlaybackState(out state);

                    if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED || state == FMOD.Studio.PLAYBACK_STATE.STOPPING)
                    {
                        EndReached(videoPlayer);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scratch playback state for the audio check in Update.
    /// </summary>
    FMOD.Studio.PLAYBACK_STATE state;

    public void PlayEndingCutscene(Ending ending)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        currentEnding = ending;
        achievementString = "ACHIEVEMENT_" + currentEnding.ToString();
        cutsceneCanBeSkipped = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(achievementString);

        videoPlayer.gameObject.SetActive(true);

        // Clips and audio events are indexed by enum value, so endingClips and endingAudios follow
        // the Ending order.
        string appendedURL = Path.Combine(Application.streamingAssetsPath, endingClips[(int)ending]);
        videoPlayer.url = appendedURL;

        // Add listener for when the video ends.
        videoPlayer.loopPointReached += EndReached;

        // Prepare the video.
        videoPlayer.Prepare();

        // Once preparation completes, the audio starts first and the video waits for it in
        // WaitForAudioStart.
        videoPlayer.prepareCompleted += delegate (VideoPlayer videoPlayer)
        {
            cutsceneAudioInstance = AudioSingletonScript.Instance.CreateEventInstance(endingAudios[(int)ending]);

            cutsceneAudioInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(Camera.main.transform.position));
            cutsceneAudioInstance.start();

            StartCoroutine(WaitForAudioStart());
        };
    }

    /// <summary>
    /// The 0.05 s wait and the per-frame poll hold the video until FMOD reports PLAYING; with an
    /// invalid instance the video starts at once.
    /// </summary>
    private IEnumerator WaitForAudioStart()
    {
        if (cutsceneAudioInstance.isValid())
        {
            yield return new WaitForSeconds(0.05f);

            FMOD.Studio.PLAYBACK_STATE state;

            do
            {
                cutsceneAudioInstance.getPlaybackState(out state);
                yield return null;
            } while (state != FMOD.Studio.PLAYBACK_STATE.PLAYING);
        }

        videoPlayer.Play();
        videoPlayerImage.enabled = true;
    }

    private void EndReached(VideoPlayer vp)
    {
        CutsceneFinish();
    }

    private void CutsceneFinish()
    {
        if (!videoEnded)
        {
            videoEnded = true;
            videoPlayer.gameObject.SetActive(false);

            // Credits play only when no ending achievement is saved yet, that is, on the first
            // ending reached; UnlockAchievement below runs after this check.
            if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("ACHIEVEMENT_" + Ending.HONOR.ToString()) &&
                !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("ACHIEVEMENT_" + Ending.INSURGENT.ToString()) &&
                !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("ACHIEVEMENT_" + Ending.ACCEPTANCE.ToString()))
            {
                currentCreditsSceneIndex = creditsScreensArray.Length;
                lastCreditsScreenTime = Time.time;

                // Shows only the bottom flair matching the current ending.
                for (int i = 0; i < endingBottomFlairs.Length; i++)
                {
                    endingBottomFlairs[i].SetActive(i == (int)currentEnding);
                }

                LanguageScript ls = FindObjectOfType<LanguageScript>();

                if (ls != null)
                {
                    ls.EnteredCreditsMenu();
                }

                creditsParentObj.SetActive(true);
            }
            else
            {
                Invoke("CallLoadMainMenuScene", 5f);
            }

            // The achievement unlocks only on the first viewing, and persistent data is not saved
            // in WORLD_TOUR mode.
            if (!cutsceneCanBeSkipped)
            {
                GameMaster.gameMasterStaticRef.UnlockAchievement(achievementString);
                if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.WORLD_TOUR)
                {
                    GameMaster.gameMasterStaticRef.CallSavePersistentData();
                }
            }
        }
    }

    private void CallLoadMainMenuScene()
    {
        GameMaster.gameMasterStaticRef.LoadMainMenuScene();
    }
    /// <summary>
    /// Makes the video's target texture the active one, clears it to black, then restores the
    /// previous active texture so other rendering is unaffected.
    /// </summary>
    public void ClearRenderTexture()
    {
        // identify the target render texture
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = videoPlayer.targetTexture;

        // clear the target render texture
        GL.Clear(true, true, Color.black);

        // return the current active render texture
        RenderTexture.active = rt;
    }
}
