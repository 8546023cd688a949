/*
 * Advances the particle system by hand each frame on unscaled time, so the effect keeps running
 * when Time.timeScale is 0, unless the flag tells it to hold while the game is paused.
 */
using UnityEngine;

public class SimulateParticlesScript : MonoBehaviour
{
    [SerializeField] bool dontSimulateWhenGamePaused;

    private ParticleSystem _ps;

    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        if (!GameMaster.gameIsPaused || dontSimulateWhenGamePaused == false)
        {
            _ps.Simulate(Time.unscaledDeltaTime, false, true);
        }
    }

    void Update()
    {
        if (!GameMaster.gameIsPaused || dontSimulateWhenGamePaused == false)
        {
            _ps.Simulate(Time.unscaledDeltaTime, false, false);
        }
    }
}
