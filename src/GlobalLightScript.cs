/*
 * Fades a 2D light's intensity linearly from its current value to a target over
 * timeToChangeIntensity seconds. ChangeLightIntensityTo records the start point, and Update
 * advances the fade each frame until it arrives.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class GlobalLightScript : MonoBehaviour
{
    [SerializeField] protected Light2D thisLight;

    [SerializeField] private float timeToChangeIntensity = 0.5f;

    protected bool isChangingIntensity = false;
    private float startTime;
    private float startIntensity;
    private float goalIntensity;

    void Update()
    {
        if (isChangingIntensity)
        {
            // InverseLerp clamps to 0–1. For example, going from 1 to 0 over 0.5 s gives 0.5 at
            // 0.25 s, and from 0.5 s on it gives exactly the goal, which ends the fade.
            thisLight.intensity = Mathf.Lerp(startIntensity, goalIntensity, Mathf.InverseLerp(startTime, startTime + timeToChangeIntensity, Time.time));

            if (thisLight.intensity == goalIntensity)
            {
                isChangingIntensity = false;
            }
        }
    }

    /// <summary>
    /// Calling this during a fade restarts it from the current intensity with a full duration.
    /// </summary>
    public void ChangeLightIntensityTo(float newIntensity)
    {
        isChangingIntensity = true;
        startIntensity = thisLight.intensity;
        startTime = Time.time;
        goalIntensity = newIntensity;
    }
}
