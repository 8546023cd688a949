/*
 * Shows one of five particle children each time the object is enabled, chosen by the static
 * currentParticleType. OnDisable turns all five off, so the next enable shows only the newly
 * chosen one.
 */
using UnityEngine;

public class BossOrangeParticlesObjScript : MonoBehaviour
{
    [SerializeField] private GameObject frenzyScreamParticles;
    [SerializeField] private GameObject frenzyJumpParticles;
    [SerializeField] private GameObject shieldPressParticles;
    [SerializeField] private GameObject shockwaveParticles;
    [SerializeField] private GameObject wallParticles;

    public enum OrangeParticleType
    {
        frenzyScream,
        frenzyJump,
        shieldPress,
        shockwave,
        wall
    }

    /// <summary>
    /// Static and read once in OnEnable, so it must be set before the object is activated, and it
    /// applies to every instance enabled afterwards.
    /// </summary>
    public static OrangeParticleType currentParticleType;

    private void OnEnable()
    {
        switch (currentParticleType)
        {
            case OrangeParticleType.frenzyScream:
                frenzyScreamParticles.SetActive(true);
                break;

            case OrangeParticleType.frenzyJump:
                frenzyJumpParticles.SetActive(true);
                break;

            case OrangeParticleType.shieldPress:
                shieldPressParticles.SetActive(true);
                break;

            case OrangeParticleType.shockwave:
                shockwaveParticles.SetActive(true);
                break;

            case OrangeParticleType.wall:
                wallParticles.SetActive(true);
                break;
        }
    }

    private void OnDisable()
    {
        frenzyScreamParticles.SetActive(false);
        frenzyJumpParticles.SetActive(false);
        shockwaveParticles.SetActive(false);
        shieldPressParticles.SetActive(false);
        wallParticles.SetActive(false);
    }
}
