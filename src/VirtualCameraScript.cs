/*
 * Wraps a Cinemachine virtual camera behind a static Instance, which is set on enable and cleared
 * on disable. Shake state (timer, intensity, priority and flags) is static, so it survives
 * instance changes and scene loads. ShakeVirtualCamera stores a shake, and the current Instance's
 * Update counts it down, optionally fades the noise gain, then zeroes it. Other methods set the
 * follow target and camera distance, snap the camera to its target, and run a DOTween zoom in and
 * back out.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class VirtualCameraScript : MonoBehaviour
{
    public static VirtualCameraScript Instance { get; private set; }
    public CinemachineBasicMultiChannelPerlin CinemachineBasicMultiChannelPerlin { get; private set; }
    [SerializeField] CinemachineVirtualCamera cinemachineVirtualCamera;
    /// <summary>
    /// Static so a shake begun under one instance carries on under the next.
    /// </summary>
    static float shakeTimer;
    static float shakeTimerTotal;
    static float startingIntensity;
    public static bool IsShaking { get; set; } = false;
    public static bool LerpShakeIntensityOverDuration { get; set; } = false;
    /// <summary>
    /// -1000 is the resting value, restored whenever a shake ends or stops; this class never
    /// compares it.
    /// </summary>
    public static int CurrentShakePriority { get; set; }
    /// <summary>
    /// When true, the timer uses unscaled time, so the shake runs even with timeScale at 0.
    /// </summary>
    public static bool UnscaledTimeShake { get; set; } = false;
    /// <summary>
    /// Tracks the running zoom tween so a new zoom, or disabling, can kill it first.
    /// </summary>
    private Tween cameraTween;
    // Shake priorities of Taira's blue attacks.
    public enum CameraShakeType { TairaBlueCut, TairaBlueSpear }

    private void OnEnable()
    {
        Activate();
    }

    private void Activate()
    {
        Instance = this;
        // A running shake is left alone; Update applies its gain to this camera on the next frame.
        if (IsShaking == false)
        {
            CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = 0f;
            shakeTimer = 0f;
            CurrentShakePriority = -1000;
        }
    }

    private void Awake()
    {
        // The virtual camera needs a BasicMultiChannelPerlin noise component, or Activate and the
        // shake code fail.
        CinemachineBasicMultiChannelPerlin = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    /// <summary>
    /// If no Instance exists, only the static state is stored, and the gain is applied later by
    /// Update. A duration of 0 ends the shake on the next Update.
    /// </summary>
    public static void ShakeVirtualCamera(float intensity, float duration)
    {
        if (Instance != null)
        {
            Instance.CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = intensity;
        }
        startingIntensity = intensity;
        shakeTimerTotal = duration;
        shakeTimer = duration;
        IsShaking = true;
    }

    public static void StopShake()
    {
        if (Instance != null)
        {
            Instance.CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = 0f;
        }
        IsShaking = false;
        CurrentShakePriority = -1000;
    }

    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            if (Instance == null) //If this is called before any other instances OnEnable, but after OnDisable, from the DontDestroyOnLoad classes, the static reference will be null
            {
                Activate();
            }
            // Only the current Instance counts down, so several active cameras don't each subtract
            // from the shared timer.
            if (IsShaking && Instance == this)
            {
                if (shakeTimer > 0)
                {
                    if (UnscaledTimeShake == true)
                    {
                        shakeTimer -= Time.unscaledDeltaTime;
                    }
                    else
                    {
                        shakeTimer -= Time.deltaTime;
                    }

                    if (LerpShakeIntensityOverDuration == true)
                    {
                        // Example: intensity 2, duration 1 and 0.25 left give t = 0.75 and a gain
                        // of 0.5. A timer that goes negative clamps t to 1, giving 0.
                        CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = Mathf.Lerp(startingIntensity, 0f, 1 - (shakeTimer / shakeTimerTotal));
                    }
                    else
                    {
                        CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = startingIntensity;
                    }
                }
                else
                {
                    CinemachineBasicMultiChannelPerlin.m_AmplitudeGain = 0f;
                    IsShaking = false;
                    CurrentShakePriority = -1000;
                }
            }
        }
    }

    public void MoveToFollowPositionAndActivate()
    {
        // The brain is turned off so the camera jumps to the follow target at z -10 without
        // blending; ActivateObj turns it back on 0.01 seconds later.
        Camera.main.GetComponent<CinemachineBrain>().enabled = false;
        Vector3 cameraPosition = new Vector3(cinemachineVirtualCamera.m_Follow.position.x, cinemachineVirtualCamera.m_Follow.position.y, -10f);
        cinemachineVirtualCamera.ForceCameraPosition(cameraPosition, Quaternion.Euler(0, 0, 0));
        Invoke("ActivateObj", 0.01f);
    }

    public void ActivateObj()
    {
        gameObject.SetActive(true);
        Camera.main.GetComponent<CinemachineBrain>().enabled = true;
    }

    public void SetCameraDistanceTo(float distance)
    {
        // With a framing transposer the distance goes to its m_CameraDistance; without one the
        // transform moves to z = -distance, so 10 gives z -10.
        var vcam = cinemachineVirtualCamera.GetComponent<CinemachineVirtualCamera>();
        var vcamFollowOffsetPerlin = vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
        if (vcamFollowOffsetPerlin != null)
        {
            vcamFollowOffsetPerlin.m_CameraDistance = distance;
        }
        else
        {
            cinemachineVirtualCamera.transform.position = new Vector3(cinemachineVirtualCamera.transform.position.x, cinemachineVirtualCamera.transform.position.y, -distance);
        }
    }

    public void SetFollowTargetTo(Transform target)
    {
        cinemachineVirtualCamera.Follow = target;
    }

    public void NpcSummonCameraTween() //For various NPC interactions, starts with a zoom in and out
    {
        var vcam = cinemachineVirtualCamera.GetComponent<CinemachineVirtualCamera>();
        var vcamFollowOffsetPerlin = vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
        if (vcamFollowOffsetPerlin != null)
        {
            // The start distance is read before any running tween is killed, so a zoom interrupted
            // halfway returns to that midway value.
            var startDistance = vcamFollowOffsetPerlin.m_CameraDistance;
            KillTweenIfNotNull();
            // Zooms in to 80% of the distance over 1.5 seconds (10 becomes 8), then springs back
            // with OutElastic over 2 seconds; the inner tween replaces cameraTween so it can still
            // be killed.
            cameraTween = DOTween.To(() => vcamFollowOffsetPerlin.m_CameraDistance, x => vcamFollowOffsetPerlin.m_CameraDistance = x, vcamFollowOffsetPerlin.m_CameraDistance - vcamFollowOffsetPerlin.m_CameraDistance * 0.2f, 1.5f).SetEase(Ease.Linear).OnComplete(() => {
            cameraTween = DOTween.To(() => vcamFollowOffsetPerlin.m_CameraDistance, x => vcamFollowOffsetPerlin.m_CameraDistance = x, startDistance, 2f).SetEase(Ease.OutElastic).OnComplete(() => {
              cameraTween = null;
            });
          });
        }
        else
        {
            var startDistance = cinemachineVirtualCamera.transform.position.z;
            KillTweenIfNotNull();
            // Moves z to 80% of its value (-10 becomes -8), closer to the scene, then springs back
            // to the start z.
            cameraTween = cinemachineVirtualCamera.transform.DOMoveZ(cinemachineVirtualCamera.transform.position.z - cinemachineVirtualCamera.transform.position.z * 0.2f, 1.5f).SetEase(Ease.Linear).OnComplete(() => {
            cameraTween = cinemachineVirtualCamera.transform.DOMoveZ(startDistance, 2f).SetEase(Ease.OutElastic).OnComplete(() => {
                cameraTween = null;
              });
            });
        }
    }

    private void KillTweenIfNotNull()
    {
        if (cameraTween != null)
        {
            cameraTween.Kill();
        }
    }

    private void OnDisable()
    {
        KillTweenIfNotNull();
        // Only the current Instance clears the static reference, so a camera that has already
        // taken over keeps it.
        if (Instance == this) //In case OnDisable is called before OnEnable of next class
        {
            Instance = null;
        }
    }
}
