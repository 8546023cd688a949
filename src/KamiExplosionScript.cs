/*
 * Each time it is enabled, applies a shared static scale and shared static colors to a death
 * explosion's particle systems, then plays the death sound at its position.
 */
using UnityEngine;

public class KamiExplosionScript : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem coloredParticles;

    [SerializeField]
    private ParticleSystem retractingBall;

    [SerializeField]
    private ParticleSystem ballColored;

    [SerializeField]
    private ParticleSystem ringColored;

    [SerializeField]
    private ParticleSystem flames;

    /// <summary>
    /// Multiplies the current local scale on enable, so a value of 1 leaves the scale as it is.
    /// </summary>
    public static float deathExplosionScaleMultiplier = 1.0f;

    /// <summary>
    /// These are read on every enable, so they must be set before the explosion is activated to
    /// take effect.
    /// </summary>
    public static Gradient deathExplosionColoredParticlesGradient;
    public static Gradient deathExplosionFlamesGradient;
    public static Color deathExplosionActionLinesGradient;
    public static Color deathExplosionRetractingBallColor;
    public static Color deathExplosionBallColoredColor;
    public static Color deathExplosionRingColoredColor;

    private void OnEnable()
    {
        transform.localScale *= deathExplosionScaleMultiplier;

        var coloredParticleMainModule = coloredParticles.main;
        coloredParticleMainModule.startColor = deathExplosionColoredParticlesGradient;

        var flamesMainModule = flames.main;
        flamesMainModule.startColor = deathExplosionFlamesGradient;

        var retractingBallMainModule = retractingBall.main;
        retractingBallMainModule.startColor = deathExplosionRetractingBallColor;

        var coloredBallMainModule = ballColored.main;
        coloredBallMainModule.startColor = deathExplosionBallColoredColor;

        var coloredRingMainModule = ringColored.main;
        coloredRingMainModule.startColor = deathExplosionRingColoredColor;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiDeath, transform.position);
    }
}
