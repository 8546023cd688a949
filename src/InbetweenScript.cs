/*
 * Plays the visual and audio exit from the inbetween area. Enabling snaps lens distortion to a
 * distorted value and eases it back. StartExitingInbetween fades the vignette and a white panel up
 * while the exit sound plays, and CancelExitingInbetween reverses both. When the panel fade
 * finishes, FinishExitingInbetween stores save flags, fades the panel out, snaps the camera out
 * and eases it back in, then passes control to the hub loader and the player's intro state. All
 * post-process and camera tweens share one handle and all panel fades share another, so starting a
 * new tween of either kind kills the one running.
 */
using Cinemachine;
using DG.Tweening;
using FMODUnity;
using System;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

public class InbetweenScript : MonoBehaviour
{
    [SerializeField]
    public GameObject[] inbetweenKamiObjs;
    [SerializeField] private Volume globalVolumeProfile;
    [SerializeField] private float timeToChangeLensDistortionToNormal = 2f;
    [SerializeField] private float lensDistortionTweenStartDelay = 0.5f;
    [SerializeField] private float lensDistortionNormalValue = -0.32f;
    [SerializeField] private float lensDistortionDistortedValue = -1f;
    [SerializeField] private float timeToFadeVignette = 2f;
    [SerializeField] private float vignetteInbetweenValue = 0.329f;
    [SerializeField] private float vignetteExitValue = 0.23f;
    [SerializeField] private float tweenCancelDuration = 1f;
    [SerializeField] private float whitePanelFinalFadeDuration = 0.4f;
    [SerializeField] private SpriteRenderer transitionWhitePanel;
    [SerializeField] private CinemachineVirtualCamera cinemachineVirtualCamera;

    private LensDistortion lensDistortion;
    private Vignette vignette;
    /// <summary>
    /// Shared by the vignette, lens distortion and camera distance tweens, so at most one of them
    /// runs at a time.
    /// </summary>
    private Tween currentTween;
    private Tween currentPanelTween;
    public bool IsExitingInbetween { get; private set; }

    /// <summary>
    /// Created on the first exit attempt and reused afterwards; each new attempt restarts it, and a
    /// cancel fades it out.
    /// </summary>
    private FMOD.Studio.EventInstance exitSoundInstance;

    void OnEnable()
    {
        if (globalVolumeProfile != null)
        {
            ChangeLensDistortionIntensityTo(lensDistortionNormalValue);
        }
    }

    public void StartExitingInbetween()
    {
        if (!IsExitingInbetween)
        {
            IsExitingInbetween = true;
            ChangeVignetteIntensityTo(vignetteExitValue, timeToFadeVignette);

            currentPanelTween?.Kill();
            // FinishExitingInbetween runs only when this fade completes; a cancel kills it first,
            // so that callback never fires.
            currentPanelTween = transitionWhitePanel.DOColor(GameMaster.ReturnColorWithTargetOpacity(transitionWhitePanel.color, 1), timeToFadeVignette).SetEase(Ease.InCubic).OnComplete(() =>
            {
                currentPanelTween = null;
                FinishExitingInbetween();
            });

            //PlaySound Dependent On Timing
            if (!exitSoundInstance.isValid())
                exitSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.inbetweenExit);

            FMODUnity.RuntimeManager.AttachInstanceToGameObject(exitSoundInstance, gameObject, false);
            exitSoundInstance.start();
        }
    }

    public void CancelExitingInbetween()
    {
        if (IsExitingInbetween)
        {
            IsExitingInbetween = false;
            ChangeVignetteIntensityTo(vignetteInbetweenValue, tweenCancelDuration);
            
            currentPanelTween?.Kill();
            // Fades back to zero opacity from the panel's current opacity, so a half-finished fade
            // reverses from where it stopped.
            currentPanelTween = transitionWhitePanel.DOColor(GameMaster.ReturnColorWithTargetOpacity(transitionWhitePanel.color, 0), tweenCancelDuration).SetEase(Ease.Linear).OnComplete(() =>
            {
                currentPanelTween = null;
            });
            
            //StopSounds or fade them out
            exitSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    /// <summary>
    /// The last entry of defeatedKamiList is read below, so the list must not be empty when this
    /// runs.
    /// </summary>
    public void FinishExitingInbetween()
    {
        //We use this so it only plays this once
        if (GameMaster.playerStaticRef.FoxState.InbetweenRunInput && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("skippedInbetween"))
        {
            // Only the presence of this key is checked elsewhere; "1" is just a marker.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["skippedInbetween"] = "1";
        }

        //Remove white panel (bonus effect)
        currentPanelTween?.Kill();
        currentPanelTween = transitionWhitePanel.DOColor(GameMaster.ReturnColorWithTargetOpacity(transitionWhitePanel.color, 0), whitePanelFinalFadeDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentPanelTween = null;
        });

        // This also stops the vignette tween from StartExitingInbetween, which has the same
        // duration as the panel fade and should be ending.
        currentTween?.Kill(); //be safe!
        var camComponent = cinemachineVirtualCamera.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineFramingTransposer>();
        camComponent.m_CameraDistance = 12f;

        //First time ever sees the paper
        var savePaperKey = $"SAW_PAPER_{DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1]}";
        // The key is built from the last defeated kami; for example, if RED was defeated last, it
        // is "SAW_PAPER_RED", so the skill paper shows once for each kami.
        if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(savePaperKey))
        {
            PlayerIntroState.shouldActivateSkillPaper = true;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[savePaperKey] = "1";
        }

        FindObjectOfType<HubLoadManagerScript>().EndInbetween();
        GameMaster.playerStaticRef.StateMachine.ChangeState(GameMaster.playerStaticRef.IntroState);

        // Eases the camera from the 12 set above to 10 over one second.
        currentTween = DOTween.To(() => camComponent.m_CameraDistance, x => camComponent.m_CameraDistance = x, 10f, 1f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    public void ChangeVignetteIntensityTo(float intensity, float duration)
    {
        if (globalVolumeProfile != null)
        {
            var profile = globalVolumeProfile.profile;
            // These exceptions fire only when a Volume is assigned but it has no profile or no
            // matching override.
            if (!profile) throw new System.NullReferenceException("VolumeProfile");

            if (!profile.TryGet(out vignette))
                throw new System.NullReferenceException("vignette");

            // This kills any lens distortion tween still running, for example the delayed one
            // started in OnEnable.
            currentTween?.Kill();
            currentTween = DOTween.To(() => vignette.intensity.value, x => vignette.intensity.value = x, intensity, duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                currentTween = null;
            });
        }
    }

    public void PlayInbetweenExitSound()
    {
        // This is a separate one-shot at the main camera, not the looping exit instance, so
        // cancelling does not stop it.
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.inbetweenExit, Camera.main.transform.position);
    }

    public void ChangeLensDistortionIntensityTo(float intensity)
    {
        if (globalVolumeProfile != null)
        {
            var profile = globalVolumeProfile.profile;
            if (!profile) throw new System.NullReferenceException("VolumeProfile");

            if (!profile.TryGet(out lensDistortion))
                throw new System.NullReferenceException("lensDistortion");

            currentTween?.Kill();
            // Snaps to the distorted value first. From OnEnable, it holds at -1 for 0.5 s, then
            // eases to -0.32 over 2 s.
            lensDistortion.intensity.value = lensDistortionDistortedValue;
            currentTween = DOTween.To(() => lensDistortion.intensity.value, x => lensDistortion.intensity.value = x, intensity, timeToChangeLensDistortionToNormal).SetDelay(lensDistortionTweenStartDelay).SetEase(Ease.OutSine).OnComplete(() =>
            {
                currentTween = null;
            });
        }
    }
}
