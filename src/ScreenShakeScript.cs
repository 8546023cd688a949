/*
 * Shakes the virtual camera by firing a Cinemachine impulse and then driving the camera listener's
 * gain each frame until a countdown runs out. The timer, intensity and flags are static, so every
 * caller shares one shake, and only the most recently enabled instance counts down in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;

public class ScreenShakeScript : MonoBehaviour
{
   [SerializeField] CinemachineImpulseSource impulseSource;
   /// <summary>
   /// Static, so one countdown is shared by every caller; a new shake overwrites the one in
   /// progress.
   /// </summary>
   static float shakeTimer;
   static float shakeTimerTotal;
   static float startingIntensity;

   public static ScreenShakeScript Instance
   {
      get; private set;
   }
   public static bool IsShaking { get; set; }
   public static bool LerpShakeIntensityOverDuration { get; set; }

   public static int CurrentShakePriority { get; set; }
   public static bool UnscaledTimeShake { get; set; }

   void OnEnable()
   {
      // The most recently enabled instance becomes the one that runs the countdown and fires
      // impulses.
      Instance = this;
   }

   void Update()
   {
      // Runs only while IsShaking is true, which ShakeVirtualCamera does not set itself.
      if (IsShaking && Instance != null && Instance == this)
      {
         if (shakeTimer > 0)
         {
            if (UnscaledTimeShake)
            {
               shakeTimer -= Time.unscaledDeltaTime;
            }
            else
            {
               shakeTimer -= Time.deltaTime;
            }

            // Fades gain from full to zero as time runs out; with intensity 2 and duration 1,
            // after 0.25 s the timer is 0.75 and the gain is 1.5.
            if (LerpShakeIntensityOverDuration)
            {
               VirtualCameraScript.Instance.GetComponent<CinemachineImpulseListener>().m_Gain = Mathf.Lerp(0,
                  startingIntensity, Mathf.InverseLerp(0, shakeTimerTotal, shakeTimer));
            }
            else
            {
               VirtualCameraScript.Instance.GetComponent<CinemachineImpulseListener>().m_Gain = startingIntensity;
            }
         }
         else
         {
            VirtualCameraScript.Instance.GetComponent<CinemachineImpulseListener>().m_Gain = 0;
            IsShaking = false;
            // Priority falls back to -1000 when a shake ends.
            CurrentShakePriority = -1000;
         }
      } 
   }

   public static void ShakeVirtualCamera(float intensity, float duration)
   {
      startingIntensity = intensity;
      shakeTimerTotal = duration;
      shakeTimer = duration;
      // Zero attack and decay with sustain equal to the duration give the impulse full strength
      // for the whole shake.
      Instance.impulseSource.m_ImpulseDefinition.m_TimeEnvelope.m_AttackTime = 0;
      Instance.impulseSource.m_ImpulseDefinition.m_TimeEnvelope.m_SustainTime = duration;
      Instance.impulseSource.m_ImpulseDefinition.m_TimeEnvelope.m_DecayTime = 0;
      Instance.impulseSource.GenerateImpulse(Vector3.up);
   }
}
