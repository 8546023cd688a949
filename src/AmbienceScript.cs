/*
 * Owns one FMOD ambience instance created through AudioSingletonScript. On enable it loads and
 * starts the default event if one is assigned, and on disable or destroy it stops and releases the
 * instance. LoadAmbience then StartAmbience can be called for another event, and StopAmbience
 * fades it out without releasing it.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class AmbienceScript : MonoBehaviour
{
    [SerializeField] private EventReference ambienceToPlayByDefault;

    private EventInstance ambience;

    private void OnEnable()
    {
        if (!ambienceToPlayByDefault.IsNull)
        {
            LoadAmbience(ambienceToPlayByDefault);
            StartAmbience();
        }
    }

    public void LoadAmbience(EventReference ambienceEventReference)
    {
        // Creation is skipped when the current instance is reported as already created, so the
        // passed event is then not loaded.
        if (!AudioSingletonScript.Instance.CheckIfEventInstanceWasCreated(ambience))
        {
            ambience = AudioSingletonScript.Instance.CreateEventInstance(ambienceEventReference);
        }
    }

    public void StartAmbience()
    {
        if (ambience.isValid())
        {
            ambience.start();
        }
    }

    public void StopAmbience()
    {
        if (ambience.isValid())
        {
            ambience.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    private void OnDisable()
    {
        if (ambience.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(ambience);
        }
    }

    private void OnDestroy()
    {
        if (ambience.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(ambience);
        }
    }
}
