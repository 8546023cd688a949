/*
 * Plays two cutscene videos from streaming assets in step with FMOD audio, and lets the player
 * skip by holding the cancel input. When a clip finishes preparing, its audio event is created and
 * started, and the video only plays once that event reports PLAYING. A clip ends at its loop point
 * or when its audio stops. The first cutscene then moves the player, starts the fire and ambience
 * loops and shows the haiku object. The second cutscene, or any skip, shows the black skip panel
 * instead. FinishCutscene loads the hub section and hands off to the statue camera scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using TMPro;
using FMODUnity;
using UnityEngine.UI;
using System.IO;

public class VideoPlayerScript : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private string cutsceneClip1 = "Start Cutscene_v2.mp4";
    [SerializeField] private string cutsceneClip2 = "Knot_Cutscene.mp4";
    [SerializeField] private EventReference cutsceneAudio1;
    [SerializeField] private EventReference cutsceneAudio2;
    [SerializeField] private GameObject haikuObj;
    [SerializeField] private GameObject skipBlackPanel;
    [SerializeField] private FmodEventInstanceScript statueKnotFireLoopSound;
    [SerializeField] private RawImage videoPlayerImage;
    [SerializeField] private HubLoadManagerScript hubLoadManager;
    /// <summary>
    /// Multiplies real time while the counter drains after the input is released. Example: with
    /// duration 1 and rate 2, a 0.5 s hold drains in 0.25 s.
    /// </summary>
    [SerializeField] float skipCutsceneRegressRate = 1f;
    [SerializeField] float skipCutsceneDuration = 1f;
    FMOD.Studio.EventInstance cutsceneAudioInstance;
    bool firstCutscene;

    float skipCutsceneCounter = 0f;
    bool videoEnded = false;
    /// <summary>
    /// Set true in Awake and PlaySecondCutscene; cleared in FinishCutscene and OnDisable.
    /// </summary>
    public static bool isPlayingCutscene = false;
    public bool isSkippingCutscene = false;

    bool skipCutsceneCounterRegressing = false;

    [SerializeField] Image skipCutsceneIndicator;

    FMOD.Studio.PLAYBACK_STATE state;

    private void Awake()
    {
        isPlayingCutscene = true;
        firstCutscene = true;
        videoEnded = false;
        isSkippingCutscene = false;
        skipCutsceneIndicator.fillAmount = 0;
        videoPlayerImage.enabled = false;
        // Clearing here means a stale frame left in the target texture is not shown before the
        // first video frame.
        ClearRenderTexture();
    }

    private void Start()
    {
        videoPlayer.url = Path.Combine(Application.streamingAssetsPath, cutsceneClip1);
        // loopPointReached is subscribed once and serves both clips. OnPrepareCompleted
        // unsubscribes itself, so it has to be added again for each clip.
        videoPlayer.loopPointReached += EndReached;
        videoPlayer.gameObject.SetActive(true);
        videoPlayer.prepareCompleted += OnPrepareCompleted;
        videoPlayer.Prepare();
        videoPlayerImage.enabled = true;
    }

    IEnumerator WaitForAudioStart()
    {
        // With an invalid instance the video starts at once. Otherwise the coroutine waits 0.05 s
        // of scaled time, then checks every frame until the audio is PLAYING.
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
    }

    private void Update()
    {
        // Holding cancel adds real time to the counter; when it reaches skipCutsceneDuration, the
        // audio fades out and the cutscene is skipped. Releasing early switches to regressing,
        // which ignores input while the counter drains to 0. Example: with duration 1 and rate 1,
        // a 0.6 s hold takes 0.6 s to drain.
        if (isPlayingCutscene && !isSkippingCutscene)
        {
            if(!skipCutsceneCounterRegressing)
            {
                if (GameMaster.gameMasterStaticRef.InputHandler.CancelCutscene)
                {
                    skipCutsceneCounter += Time.unscaledDeltaTime;
                    if (skipCutsceneCounter >= skipCutsceneDuration)
                    {
                        if (cutsceneAudioInstance.isValid())
                        {
                            cutsceneAudioInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        }
                        SkipCutscene();
                    }
                }
                else
                {
                    if (skipCutsceneCounter > 0)
                    {
                        skipCutsceneCounterRegressing = true;
                    }
                }
            }
            else
            {
                skipCutsceneCounter -= Time.unscaledDeltaTime * skipCutsceneRegressRate;
                if(skipCutsceneCounter <= 0)
                {
                    skipCutsceneCounter = 0;
                    skipCutsceneCounterRegressing = false;
                }
            }
            // InverseLerp clamps the fill to the range 0–1, in proportion to the hold progress.
            skipCutsceneIndicator.fillAmount = Mathf.InverseLerp(0f, skipCutsceneDuration, skipCutsceneCounter);
        }

        // Audio that is stopping or stopped counts as the end of the video, so EndReached also
        // runs after a skip's fade-out.
        if (!videoEnded && videoPlayer.isPlaying &&cutsceneAudioInstance.isValid())
        {
            cutsceneAudioInstance.getPlaybackState(out state);
            if (state == FMOD.Studio.PLAYBACK_STATE.STOPPING || state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
                EndReached(videoPlayer);
            }
        }
    }

    void EndReached(VideoPlayer vp)
    {
        // This guard makes the loop point and the audio check end a clip only once between resets.
        if(!videoEnded)
        {
            videoEnded = true;
            if (firstCutscene)
            {
                // Casting to Vector2 puts the player at z = 0.
                GameMaster.playerStaticRef.transform.position = (Vector2)statueKnotFireLoopSound.transform.position;
                AudioSingletonScript.Instance.SetGlobalParameterByName("knot_fire_number", 1f);
                statueKnotFireLoopSound.StartEventInstances();
                hubLoadManager.centralKeepAmbience.StartEventInstances();
                haikuObj.SetActive(true);
                videoPlayer.gameObject.SetActive(false);
            }
            else
            {
                SkipCutscene();
            }
        }
    }

    public void SkipCutscene()
    {
        // The guard turns repeated calls into no-ops until PlaySecondCutscene resets
        // isSkippingCutscene. The global parameter is set to 1 for the first cutscene and 10 for
        // the second.
        if (!isSkippingCutscene)
        {
            if (firstCutscene)
            {
                AudioSingletonScript.Instance.SetGlobalParameterByName("knot_fire_number", 1f);
            }
            else
            {
                AudioSingletonScript.Instance.SetGlobalParameterByName("knot_fire_number", 10f);
            }
            skipCutsceneCounter = 0;
            isSkippingCutscene = true;
            skipBlackPanel.SetActive(true);
        }
    }

    public void FinishCutscene()
    {
        // isPlayingCutscene is cleared at the end, so a second call does nothing.
        if (isPlayingCutscene)
        {
            videoEnded = true;
            hubLoadManager.LoadTargetHubSection(DataSingleton.CurrentSavePointIndex);
            videoPlayer.gameObject.SetActive(false);
            if (firstCutscene)
            {
                haikuObj.SetActive(false);
                hubLoadManager.statueHoverIntroObj.StatueCameraCutscene(true);
            }
            else
            {
                hubLoadManager.statueHoverIntroObj.ActivateAllKnotFires();
                FindObjectOfType<StatueIntroCameraScript>().StartStatueIngameCutscene();
            }

            if (!hubLoadManager.centralKeepAmbience.gameObject.activeSelf)
            {
                hubLoadManager.centralKeepAmbience.gameObject.SetActive(true);
            }
            isPlayingCutscene = false;
            skipCutsceneIndicator.fillAmount = 0;
        }
    }

    private void OnPrepareCompleted(VideoPlayer vp)
    {
        // Unsubscribing here means each Prepare creates and starts exactly one audio instance.
        videoPlayer.prepareCompleted -= OnPrepareCompleted;

        if (firstCutscene)
        {
            cutsceneAudioInstance = AudioSingletonScript.Instance.CreateEventInstance(cutsceneAudio1);
        }
        else
        {
            cutsceneAudioInstance = AudioSingletonScript.Instance.CreateEventInstance(cutsceneAudio2);
        }

        // The audio is positioned at the main camera.
        cutsceneAudioInstance.set3DAttributes(RuntimeUtils.To3DAttributes(Camera.main.transform.position));
        cutsceneAudioInstance.start();
        StartCoroutine(WaitForAudioStart());
    }

    public void PlaySecondCutscene()
    {
        firstCutscene = false;
        // Clearing before reactivating keeps the first clip's last frame from showing.
        ClearRenderTexture();
        videoPlayer.gameObject.SetActive(true);
        videoPlayer.url = Path.Combine(Application.streamingAssetsPath, cutsceneClip2);
        videoPlayer.Prepare();
        // The first clip's audio is released before OnPrepareCompleted replaces the
        // cutsceneAudioInstance handle.
        ReleaseCutsceneAudioInstance();
        
        videoPlayer.prepareCompleted += OnPrepareCompleted;
        statueKnotFireLoopSound.ReleaseEventInstances();
        isPlayingCutscene = true;
        videoEnded= false;
        isSkippingCutscene= false;
        hubLoadManager.UnloadHub();
    }

    public void ReleaseCutsceneAudioInstance()
    {
        if (cutsceneAudioInstance.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(cutsceneAudioInstance);
        }
    }
    
    private void OnDisable()
    {
        // Disabling this object also clears the static flag.
        isPlayingCutscene = false;
    }

    private void OnDestroy()
    {
        ReleaseCutsceneAudioInstance();
    }

    public void ClearRenderTexture()
    {
        // The video's target texture is made active only long enough to clear it to black; the
        // previously active texture is then restored for other rendering.
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = videoPlayer.targetTexture;

        GL.Clear(true, true, Color.black);

        RenderTexture.active = rt;
    }
}
