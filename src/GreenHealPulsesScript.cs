/*
 * Each frame, sets the alpha of a particle system's start colour from the shared currentOpacity
 * and keeps the colour's RGB. Frog pulses clamp that alpha between their own minimum and
 * pulsesMaxOpacity; other pulses use it unchanged. On disable the alpha goes to 0, or for frog
 * pulses to the clamped minimum.
 */
using UnityEngine;

public class GreenHealPulsesScript : MonoBehaviour
{
    [SerializeField] private float pulsesMaxOpacity = .7f;
    [SerializeField] private float frogPulsesMinOpacity;
    [SerializeField] private bool isFrogPulses;
    [SerializeField] private ParticleSystem ps;

    /// <summary>
    /// Static, so every pulse instance reads one shared opacity.
    /// </summary>
    public static float currentOpacity;
    private Color workColor;

    void Update()
    {
        ParticleSystem.MainModule main = ps.main;
        if (isFrogPulses) main.startColor = ReturnColorWithTargetOpacity(main.startColor.color, Mathf.Clamp(currentOpacity, frogPulsesMinOpacity, pulsesMaxOpacity));
        else main.startColor = ReturnColorWithTargetOpacity(main.startColor.color, currentOpacity);
    }

    private void OnDisable()
    {
        ParticleSystem.MainModule main = ps.main;
        // Clamp(0, min, max) returns the minimum, e.g. 0.2 for a minimum of 0.2.
        if (isFrogPulses) main.startColor = ReturnColorWithTargetOpacity(main.startColor.color, Mathf.Clamp(0, frogPulsesMinOpacity, pulsesMaxOpacity));
        else main.startColor = ReturnColorWithTargetOpacity(main.startColor.color, 0);
    }

    private Color ReturnColorWithTargetOpacity(Color color, float opacity)
    {
        workColor.r = color.r;
        workColor.g = color.g;
        workColor.b = color.b;
        workColor.a = opacity;
        return workColor;
    }
}
