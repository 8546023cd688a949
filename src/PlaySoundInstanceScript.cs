/*
 * Creates one FMOD event instance in Awake when a sound is assigned. It starts the instance on
 * enable when flagged, or when StartSoundInstance is called, and stops it with fadeout whenever
 * the object is disabled. The same instance is reused across enable and disable cycles.
 */
using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

public class PlaySoundInstanceScript : MonoBehaviour
{
    [SerializeField] private FMODUnity.EventReference soundToPlay;
    [SerializeField] private bool startSoundInstanceOnEnable;
    
    private FMOD.Studio.EventInstance soundInstance;

    /// <summary>
    /// Awake runs before OnEnable, so the instance exists before any start on enable.
    /// </summary>
    private void Awake()
    {
        // If the event instance has not been created, and the sound chosen is not null,
        // create instance.
        if (!soundInstance.isValid() && !soundToPlay.IsNull)
        {
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(soundToPlay);
        }
    }

    private void OnEnable()
    {
        if (startSoundInstanceOnEnable)
        {
            StartSoundInstance();
        }
    }

    private void OnDisable()
    {
        StopSoundInstance();
    }
    
    public void StartSoundInstance()
    {
        if (soundInstance.isValid())
        {
            // Attaching before each start makes the sound's 3D position follow this GameObject.
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject, false);
            soundInstance.start();   
        }
    }
    
    public void StopSoundInstance()
    {
        if (soundInstance.isValid())
        {
            // Stops the instance but keeps it, so a later start replays the same instance.
            soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);   
        }   
    }
}
