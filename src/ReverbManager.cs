/*
 * Starts an FMOD reverb event when enabled, if a default reverb is assigned, and hands it to
 * AudioSingletonScript to stop and release on disable or destroy. The single instance field is
 * shared by all three paths.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class ReverbManager : MonoBehaviour
{
    [SerializeField] EventReference reverbToPlayByDefault;
    EventInstance currentReverbReference;

    private void OnEnable()
    {
        if (!reverbToPlayByDefault.IsNull)
        {
            ActivateReverb(reverbToPlayByDefault);
        }
    }

    /// <summary>
    /// Creates an instance from the given reverb only when the audio singleton reports none was
    /// created for the current field, then starts it if its handle is valid.
    /// </summary>
    public void ActivateReverb(EventReference reverb)
    {
        if (!AudioSingletonScript.Instance.CheckIfEventInstanceWasCreated(currentReverbReference))
        {
            currentReverbReference = AudioSingletonScript.Instance.CreateEventInstance(reverb);
        }

        if(currentReverbReference.isValid())
        {
            currentReverbReference.start();
        }
    }

    private void OnDisable()
    {
        if (currentReverbReference.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(currentReverbReference);
        }
    }

    void OnDestroy()
    {
        if(currentReverbReference.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(currentReverbReference);
        }
    }
}
