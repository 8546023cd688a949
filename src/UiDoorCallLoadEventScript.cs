/*
 * Plays a door-closing sound while a scene loads, then allows the scene switch only after both
 * have finished. LoadGameEvent raises the static gameLoadEvent, asks GameMaster to load the scene
 * for the current game mode, and marks loading; Update then waits for both the load and the sound.
 */
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Events;

public class UiDoorCallLoadEventScript : MonoBehaviour
{
    public static UnityEvent gameLoadEvent;
    private EventInstance doorSound;

    private bool loadingScene;

    private void Awake()
    {
        loadingScene = false;
    }

    private void OnEnable()
    {
        doorSound = AudioSingletonScript.Instance.CreateEventInstance(
            AudioSingletonScript.Instance.fmodEventsData.slidingDoorClose);
        doorSound.start();
    }

    private void Update()
    {
        // 0.9 is the progress Unity's async load reports once loading is done and only activation
        // is left. This check waits for that and for the door sound to stop before setting
        // GameMaster.allowSceneTransition.
        if (loadingScene && GameMaster.gameMasterStaticRef.sceneLoadOperation != null &&
            GameMaster.gameMasterStaticRef.sceneLoadOperation.progress >= 0.9f &&
            AudioSingletonScript.Instance.CheckIfEventPlaybackIsStopped(doorSound))
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(doorSound);
            GameMaster.allowSceneTransition = true;
        }
    }

    public void LoadGameEvent()
    {
        gameLoadEvent?.Invoke();

        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.SkipJadeDemoIntro)
        {
            GameMaster.gameMasterStaticRef.LoadSceneByName(
                KamiFightLoader.kamiSceneNameArray[(int)KamiEncounter.Jade]);
        }
        else if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
        {
            GameMaster.gameMasterStaticRef.LoadSceneByName("Demo Hub");
        }
        else
        {
            GameMaster.gameMasterStaticRef.LoadSceneByName("Hub");
        }

        loadingScene = true;
    }
}
