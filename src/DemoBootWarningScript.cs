/*
 * Waits for DataSingleton.BootComplete. If the save already records saveIconWarning, it dismisses
 * itself at once. Otherwise it freezes the game with timeScale 0, shows the Steam warning and the
 * any-key prompt, and arms AnyButtonEventScript. ButtonPressed records the flag, saves persistent
 * data, restores timeScale and hides the object. Disabling the object on either path starts the
 * main menu music when a MusicManagerScript exists.
 */
using UnityEngine;

public class DemoBootWarningScript : MonoBehaviour
{
    [SerializeField] private GameObject anyKeyText;
    [SerializeField] private GameObject steamWarning;
    [SerializeField] private GameObject consoleWarning;

    private bool booted;

    private void Update() {
        
        if (!booted && DataSingleton.BootComplete) {
            
            booted = true;

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("saveIconWarning")) {
                
                Time.timeScale = 1;
                gameObject.SetActive(false);
                FindObjectOfType<MenuPcConsoleManager>().SelectFirstButton();
            }
            else {

                Time.timeScale = 0;

                // The warnings are swapped only when both objects are assigned.
                if (consoleWarning != null && steamWarning != null) {
                    
                    consoleWarning.SetActive(false);
                    steamWarning.SetActive(true);
                }

                GetComponent<AnyButtonEventScript>().SubscribeAfterTime();

                anyKeyText.SetActive(true);
            }
        }
    }

    public void ButtonPressed() {

        FindObjectOfType<MenuPcConsoleManager>().SelectFirstButton();
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["saveIconWarning"] = "1";
        GameMaster.gameMasterStaticRef.CallSavePersistentData();

        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    private void OnDisable() {

        if (FindObjectOfType<MusicManagerScript>() != null) {

            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.mainMenuMusic, true);
        }
    }
}
