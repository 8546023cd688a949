using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Eases a 2D light's intensity to a target over timeToChangeIntensity seconds, like
/// GlobalLightScript, or sets it at once.
/// </summary>
public class ChangeLightIntensityScript : MonoBehaviour
{
    [SerializeField] private Light2D thisLight;

    [SerializeField] private float timeToChangeIntensity = 0.5f;

    private bool isChangingIntensity = false;
    private float startTime;
    private float startIntensity;
    private float goalIntensity;

    void Update()
    {
        if (isChangingIntensity)
        {
            thisLight.intensity = Mathf.Lerp(startIntensity, goalIntensity, Mathf.InverseLerp(startTime, startTime + timeToChangeIntensity, Time.time));

            if (thisLight.intensity == goalIntensity)
            {
                isChangingIntensity = false;
            }
        }
    }

    public void ChangeLightIntensityTo(float newIntensity)
    {
        isChangingIntensity = true;
        startIntensity = thisLight.intensity;
        startTime = Time.time;
        goalIntensity = newIntensity;
    }

    /// <summary>
    /// Also stops a change in progress, so it does not overwrite the new value.
    /// </summary>
    public void InstantChangeLightIntensityTo(float newIntensity)
    {
        isChangingIntensity = false;
        thisLight.intensity = newIntensity;
    }
}
