/*
 * Owns the single FMOD music event instance this object plays, and fades the shared music bus
 * volume. On Start it reads a difficulty-group value from DataSingleton for the current boss level
 * and sends it as a global parameter. It then loads and starts the default event if one is
 * assigned, and applies the inspector's paired global parameter names and values. Load and Change
 * replace the held instance, and Stop can save a timeline position that Resume seeks back to.
 * Update steps a volume multiplier toward a target and scales it by the user's music volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
public class MusicManagerScript : MonoBehaviour
{
    [SerializeField] private EventReference musicToPlayByDefault;
    [SerializeField] private string[] globalParameterNames;
    [SerializeField] private float[] globalParameterValues;

    /// <summary>
    /// Difficulty-group entry picked in Start and pushed to FMOD as the music version global
    /// parameter.
    /// </summary>
    private int kamiMusicCurrentVersion;
    
    public FMOD.Studio.EventInstance music;

    /// <summary>
    /// Fade state: while isChangingVolume is set, Update moves currentVolumeMultiplier toward
    /// targetVolumeMultiplier by currentChangeVolumeSpeed units per second.
    /// </summary>
    private bool isChangingVolume;
    private float targetVolumeMultiplier;
    private float currentVolumeMultiplier;
    private float currentChangeVolumeSpeed;
    
    // Used to persist the timeline position between destroyings and constructions
    private int timelinePos = 0;

    private void Awake()
    {
        // Starts at full volume so a fade with no prior fade has a defined starting point.
        currentVolumeMultiplier = 1.0f;
    }

    private void Start()
    {
        // The index is boss level minus one, clamped to the array. For example, level 0 reads
        // entry 0, and a level past the end reads the last entry.
        kamiMusicCurrentVersion = DataSingleton.kamiDifficultyGroupArray[Mathf.Clamp(DataSingleton.BossFightLevel - 1, 0, DataSingleton.kamiDifficultyGroupArray.Length - 1)];
        AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.kamiMusicVersionParameterString, kamiMusicCurrentVersion);
        if (!musicToPlayByDefault.IsNull && !musicToPlayByDefault.Guid.IsNull)
        {
            LoadMusic(musicToPlayByDefault);
            StartMusic();
        }

        // Names and values are matched by index, and a name is only applied when a value exists
        // for it. Extra names or extra values are ignored.
        for (int i = 0; i < globalParameterNames.Length; i++)
        {
            if (globalParameterValues.Length > i)
            {
                AudioSingletonScript.Instance.SetGlobalParameterByName(globalParameterNames[i], globalParameterValues[i]);
            }
        }
    }

    private void Update()
    {
        if (isChangingVolume)
        {
            // A target equal to the current value falls into the else branch, where one
            // subtraction undershoots and is clamped back, ending the fade that frame.
            if (targetVolumeMultiplier > currentVolumeMultiplier)
            {
                currentVolumeMultiplier += Time.deltaTime * currentChangeVolumeSpeed;
                if (currentVolumeMultiplier > targetVolumeMultiplier)
                {
                    currentVolumeMultiplier = targetVolumeMultiplier;
                    isChangingVolume = false;
                }
            }
            else
            {
                // For example, going from 1.0 toward 0.2 at speed 2 with a 0.5 s frame gives 0.0,
                // which is below the target. It is clamped to 0.2 and the fade stops.
                currentVolumeMultiplier -= Time.deltaTime * currentChangeVolumeSpeed;
                if (currentVolumeMultiplier < targetVolumeMultiplier)
                {
                    currentVolumeMultiplier = targetVolumeMultiplier;
                    isChangingVolume = false;
                }
            }
            
            // The bus volume is only rewritten while a fade runs, as multiplier times
            // DataSingleton.MusicVolume.
            AudioSingletonScript.Instance.musicBus.setVolume(currentVolumeMultiplier * DataSingleton.MusicVolume);
        }
    }

    /// <summary>
    /// Stops and releases any held instance before creating the new one, so only one instance is
    /// kept. The new instance is not started.
    /// </summary>
    public void LoadMusic(EventReference musicEventReference)
    {
        if (music.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(music, true);
        }

        music = AudioSingletonScript.Instance.CreateEventInstance(musicEventReference);
    }
    
    /// <summary>
    /// Stops the old instance with fadeout before LoadMusic releases it. The replacement still
    /// needs StartMusic.
    /// </summary>
    public void ChangeMusicTo(EventReference musicEventReference)
    {
        if (music.isValid())
        {
            music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        LoadMusic(musicEventReference); 
    }

    /// <summary>
    /// Yields one frame before starting, so playback begins on the frame after the coroutine is
    /// launched.
    /// </summary>
    private IEnumerator ChangeMusicCoroutine()
    {
        yield return null;
        StartMusic();
    }

    public void LoadMusic(EventReference musicEventReference, bool alsoStart)
    {
        LoadMusic(musicEventReference);
        if (alsoStart)
        {
            StartMusic();
        }
    }

    public void StartMusic()
    {
        if (music.isValid())
        {
            music.start();
        }
    }
    
    /// <summary>
    /// Starts the instance, then seeks to timelinePos in milliseconds. If no position was saved, it
    /// is 0 and playback starts from the beginning.
    /// </summary>
    public void ResumeMusic()
    {
        if (music.isValid())
        {
            music.start();
            music.setTimelinePosition(timelinePos);
        }
    }
    
    public void StopMusic(bool saveTimelinePosition)
    {
        if (music.isValid())
        {
            if (saveTimelinePosition)
            {
                // The position is read before stop so it reflects the playback point that
                // ResumeMusic will seek to.
                music.getTimelinePosition(out timelinePos);
            }
            music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        } 
    }    
    
    public void StopMusic()
    {
        StopMusic(false);
    }

    /// <summary>
    /// The speed is in multiplier units per second. For example, fading from 1 to 0 at speed 0.5
    /// takes 2 seconds.
    /// </summary>
    public void ChangeMusicVolumeTo(float finalValue, float speed)
    {
        targetVolumeMultiplier = finalValue;
        currentChangeVolumeSpeed = speed;
        isChangingVolume = true;
    }

    // If the object is destroyed/disabled, stop the sound.
    private void OnDisable()
    {
        // Releases the instance when disabled. Start runs only once per component, so re-enabling
        // does not recreate the music; LoadMusic must be called again.
        if (music.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(music);
        }
    }
    private void OnDestroy()
    {
        if (music.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(music);   
        }
    }
}
