/*
 * Stores the most recently awakened instance in a static field so other code can stop, restart or
 * show the clap anticipation and explosion particle objects.
 */
using UnityEngine;

public class PlayerClapParticlesScript : MonoBehaviour
{
    public static PlayerClapParticlesScript instance;

    [SerializeField] private GameObject antecipationObj;
    [SerializeField] private ParticleSystem[] antecipationParticles;
    [SerializeField] private GameObject explosionObj;

    private void Awake()
    {
        instance = this;
    }

    public void StopAntecipationParticles()
    {
        for (int c = 0; c < antecipationParticles.Length; c++)
        {
            antecipationParticles[c].Stop();
        }
    }

    public void CallActivateAntecipationParticles()
    {
        // The object is deactivated first and reactivated 0.01 seconds later through Invoke, so it
        // gets a fresh enable even when it was already active.
        antecipationObj.SetActive(false);
        Invoke("ActivateAntecipationParticles", 0.01f);
    }

    public void ActivateAntecipationParticles()
    {
        antecipationObj.SetActive(true);
    }

    public void CallActivateExplosionParticles()
    {
        explosionObj.SetActive(true);
    }
}
