using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
/// <summary>
/// This class is to handle the play sound once versions of sounds.
/// Is used in the case of sounds that don't need to be interrupted, do not
/// need to have the volume manipulated, and are short.
/// </summary>
public class PlayOneShotSound : MonoBehaviour
{
    [SerializeField] private FMODUnity.EventReference soundToPlay;
    [SerializeField] private Transform soundPositionOverride;
    [SerializeField] private bool playOneShotOnEnable;

    private void OnEnable()
    {
        if (playOneShotOnEnable)
        {
            PlayOneShot();
        }
    }

    /// <summary>
    /// The sound plays at the override transform if one is set, otherwise at this object's
    /// position; an empty reference plays nothing.
    /// </summary>
    public void PlayOneShot()
    {
        if (!soundToPlay.IsNull) {

            Vector3 soundPosition;
            
            if (soundPositionOverride != null)
            {
                soundPosition = soundPositionOverride.position;
            }
            else
            {
                soundPosition = transform.position; 
            }

            AudioSingletonScript.Instance.PlayOneShot(soundToPlay, soundPosition); 
        }
    }
}
