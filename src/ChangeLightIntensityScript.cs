using UnityEngine;

/// <summary>
/// A GlobalLightScript that can also set its light's intensity at once.
/// </summary>
public class ChangeLightIntensityScript : GlobalLightScript
{
    /// <summary>
    /// Also stops a change in progress, so it does not overwrite the new value.
    /// </summary>
    public void InstantChangeLightIntensityTo(float newIntensity)
    {
        isChangingIntensity = false;
        thisLight.intensity = newIntensity;
    }
}
