using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent audio singleton: plays one-shots, creates the event instances that scenes keep in
/// its list (faded and released on scene changes), sets global parameters, and applies the
/// player's volume settings to the FMOD buses.
/// </summary>
public class AudioSingletonScript : MonoBehaviour
{
    public static AudioSingletonScript Instance { get; private set; }

    public FmodEventsData fmodEventsData;

    public string surfaceMaterialParameterString = "surface_material";
    public string playerHurtGainParameterString = "player_hurt_gain";
    public string kamiMusicVersionParameterString = "kami_music_version";

    public Bus musicBus;
    private Bus masterBus;
    private Bus sfxBus;
    private Bus sfxSpecialBus;

    /// <summary>
    /// Every instance made through CreateEventInstance, until it is stopped and released.
    /// </summary>
    private List<EventInstance> eventInstanceList = new List<EventInstance>();

    // -1 makes the first Update apply whatever volumes are set.
    private float appliedMasterVolume = -1f;
    private float appliedMusicVolume = -1f;
    private float appliedEffectsVolume = -1f;

    private void Awake()
    {
        // A copy from a reloaded scene is destroyed, so the list of instances is never lost.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        masterBus = RuntimeManager.GetBus("bus:/");
        musicBus = RuntimeManager.GetBus("bus:/Music");
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
        sfxSpecialBus = RuntimeManager.GetBus("bus:/SFX Special");
    }

    private void Update()
    {
        // Volumes are written only when a setting changed, so the music fades that scripts apply
        // to musicBus are not overwritten every frame.
        if (appliedMasterVolume != DataSingleton.MasterVolume)
        {
            appliedMasterVolume = DataSingleton.MasterVolume;
            masterBus.setVolume(appliedMasterVolume);
        }

        if (appliedMusicVolume != DataSingleton.MusicVolume)
        {
            appliedMusicVolume = DataSingleton.MusicVolume;
            musicBus.setVolume(appliedMusicVolume);
        }

        if (appliedEffectsVolume != DataSingleton.EffectsVolume)
        {
            appliedEffectsVolume = DataSingleton.EffectsVolume;
            sfxBus.setVolume(appliedEffectsVolume);
            sfxSpecialBus.setVolume(appliedEffectsVolume);
        }
    }

    #region Volume sliders
    /// <summary>
    /// Wired to each volume slider's change. The slider shows the volume times its maxValue (see
    /// VolumeSliderScript), so the value is divided back; the setting is written to the persistent
    /// data and saved when the options close.
    /// </summary>
    public void SetMasterVolume(Slider slider)
    {
        DataSingleton.MasterVolume = slider.value / slider.maxValue;
        SaveVolume("volumeMaster", DataSingleton.MasterVolume);
    }

    public void SetMusicVolume(Slider slider)
    {
        DataSingleton.MusicVolume = slider.value / slider.maxValue;
        SaveVolume("volumeMusic", DataSingleton.MusicVolume);
    }

    public void SetEffectsVolume(Slider slider)
    {
        DataSingleton.EffectsVolume = slider.value / slider.maxValue;
        SaveVolume("volumeEffects", DataSingleton.EffectsVolume);
    }

    private void SaveVolume(string key, float volume)
    {
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[key] = volume.ToString();
        OptionsMenuSaveHandler.pendingChangesToSave = true;
    }
    #endregion

    #region Events
    public void PlayOneShot(EventReference eventReference, Vector3 position)
    {
        RuntimeManager.PlayOneShot(eventReference, position);
    }

    public void PlayOneShotAndSetParameters(EventReference eventReference, Vector3 position, params (string name, float value)[] parameters)
    {
        EventInstance instance = RuntimeManager.CreateInstance(eventReference);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
        for (int i = 0; i < parameters.Length; i++)
        {
            instance.setParameterByName(parameters[i].name, parameters[i].value);
        }
        instance.start();
        instance.release();
    }

    /// <summary>
    /// An unassigned reference gives an invalid instance, which callers check with isValid.
    /// </summary>
    public EventInstance CreateEventInstance(EventReference eventReference)
    {
        if (eventReference.IsNull)
        {
            return new EventInstance();
        }

        EventInstance instance = RuntimeManager.CreateInstance(eventReference);
        eventInstanceList.Add(instance);
        return instance;
    }

    public void StopAndReleaseEventInstance(EventInstance instance, bool allowFadeOut = false)
    {
        instance.stop(allowFadeOut ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
        instance.release();
        eventInstanceList.Remove(instance);
    }

    public bool CheckIfEventInstanceWasCreated(EventInstance instance)
    {
        return instance.isValid();
    }

    public bool CheckIfEventPlaybackIsStopped(EventInstance instance)
    {
        instance.getPlaybackState(out PLAYBACK_STATE state);
        return state == PLAYBACK_STATE.STOPPED;
    }

    public bool CheckIfAllEventInstancesStopped()
    {
        for (int i = 0; i < eventInstanceList.Count; i++)
        {
            if (eventInstanceList[i].isValid() && !CheckIfEventPlaybackIsStopped(eventInstanceList[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Lets every listed instance fade out; they stay listed until ReleaseAllEventInstancesOnList.
    /// </summary>
    public void FadeAllEventInstancesOnList()
    {
        for (int i = 0; i < eventInstanceList.Count; i++)
        {
            if (eventInstanceList[i].isValid())
            {
                eventInstanceList[i].stop(STOP_MODE.ALLOWFADEOUT);
            }
        }
    }

    public void ReleaseAllEventInstancesOnList()
    {
        for (int i = 0; i < eventInstanceList.Count; i++)
        {
            if (eventInstanceList[i].isValid())
            {
                eventInstanceList[i].release();
            }
        }
        eventInstanceList.Clear();
    }
    #endregion

    #region Parameters and buses
    public void SetGlobalParameterByName(string parameterName, float value)
    {
        RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
    }

    public float CheckGlobalParameterByName(string parameterName)
    {
        RuntimeManager.StudioSystem.getParameterByName(parameterName, out float value);
        return value;
    }

    public void StopSfxAndSpecialSfxSounds()
    {
        sfxBus.stopAllEvents(STOP_MODE.IMMEDIATE);
        sfxSpecialBus.stopAllEvents(STOP_MODE.IMMEDIATE);
    }

    public void SetSfxBusIsPausedTo(bool paused)
    {
        sfxBus.setPaused(paused);
    }

    public void SetSfxSpecialBusIsPausedTo(bool paused)
    {
        sfxSpecialBus.setPaused(paused);
    }

    public void SetMusicBusIsPausedTo(bool paused)
    {
        musicBus.setPaused(paused);
    }
    #endregion
}
