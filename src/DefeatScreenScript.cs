/*
 * Runs the defeat screen. Each KamiIconFinishedAnimation call reveals the next icon in the colour
 * of the matching defeatedKamiList entry. The icon after the last defeat takes CurrentKami's
 * colour and sets GameOverKamiIconScript.iconBreak, and the call after that shows the end texts
 * and allows exit. A press before then reveals the remaining icons at once; a press after it loads
 * the main menu. Presses come from a one-shot any-button subscription that is renewed after
 * waitTimeToPressButtonToExit.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using TMPro;

public class DefeatScreenScript : MonoBehaviour
{
    [SerializeField] private GameObject[] kamiIconParentObjArray;
    [SerializeField] private Color[] kamiGemColorsArray;
    [SerializeField] private float waitTimeToPressButtonToExit = 1.5f;
    [SerializeField] private GameObject notTheEndObj;
    [SerializeField] private GameObject pressAnyKeyObj;

    private bool alreadySubscribed;
    private bool canPressAnyKeyToExit;

    private GameMaster gameMaster;
    
    private int currentIconIndex;

    /// <summary>
    /// Equal to the defeat count, so icon indexes 0 to this value are used and
    /// kamiIconParentObjArray needs one more entry than the count. Example: for [RED, CYAN] the
    /// value is 2; icons 0 and 1 get those gem colours and icon 2 gets CurrentKami's colour.
    /// </summary>
    private int killerKamiIndex;

    private static int counter;//just to get SubscribeIfNotAlready() to be called once. 

    private void Awake() {

        gameMaster = FindObjectOfType<GameMaster>();
    }

    private void OnEnable() {

        // counter is static, so it is reset on each showing of the screen.
        counter = 0;
        canPressAnyKeyToExit = false;
        alreadySubscribed = false;
        notTheEndObj.SetActive(false);
        pressAnyKeyObj.SetActive(false);
        currentIconIndex = 0;
        killerKamiIndex = DataSingleton.defeatedKamiList.Count;
        GameOverKamiIconScript.iconBreak = false;
    }

    public void KamiIconFinishedAnimation() {

        // Only the first call after enabling subscribes, so presses are heard while the icons are
        // still animating.
        if (counter==0) {
            
            SubscribeIfNotAlready();
            counter++;
        }

        if (!canPressAnyKeyToExit) {

            if (GameOverKamiIconScript.iconBreak) {//finished the last icon

                canPressAnyKeyToExit = true;
                CancelInvoke("SubscribeIfNotAlready");
                // Cancelled first so only one delayed subscription is pending; if the first
                // subscription is still active, the delayed call does nothing.
                Invoke("SubscribeIfNotAlready", waitTimeToPressButtonToExit);
                notTheEndObj.SetActive(true);
                pressAnyKeyObj.SetActive(true);
            }
            else {

                if (currentIconIndex >= killerKamiIndex) {

                    GameOverKamiIconScript.iconBreak = true;
                    kamiIconParentObjArray[currentIconIndex].GetComponentInChildren<SpriteRenderer>().color = kamiGemColorsArray[(int)DataSingleton.Instance.CurrentKami];
                }
                else {

                    kamiIconParentObjArray[currentIconIndex].GetComponentInChildren<SpriteRenderer>().color = kamiGemColorsArray[(int)DataSingleton.defeatedKamiList[currentIconIndex]];
                }
                
                kamiIconParentObjArray[currentIconIndex].SetActive(true);
                currentIconIndex++;
            }
        }
    }

    public void PerformDefeatScreenButtonPressedLogic() {

        if (canPressAnyKeyToExit) {

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.deleteSlot, Camera.main.transform.position);
            gameMaster.LoadMainMenuScene();
        }
        else {

            // Fills in every icon not yet shown, up to and including killerKamiIndex, with the
            // same colour rule as the animated path.
            for (int i = currentIconIndex; i < killerKamiIndex + 1; i++) {

                if (currentIconIndex >= killerKamiIndex) {
                
                    GameOverKamiIconScript.iconBreak = true;
                    kamiIconParentObjArray[currentIconIndex].GetComponentInChildren<SpriteRenderer>().color = kamiGemColorsArray[(int)DataSingleton.Instance.CurrentKami];
                }
                else {

                    kamiIconParentObjArray[currentIconIndex].GetComponentInChildren<SpriteRenderer>().color = kamiGemColorsArray[(int)DataSingleton.defeatedKamiList[currentIconIndex]];
                }
                
                kamiIconParentObjArray[currentIconIndex].SetActive(true);
                currentIconIndex++;
            }

            // Snaps both fade texts to their end state so they appear at once.
            pressAnyKeyObj.GetComponent<FadeTextScript>().SetFadeCurveTimeToEnd();
            notTheEndObj.GetComponent<FadeTextScript>().SetFadeCurveTimeToEnd();
            canPressAnyKeyToExit = true;
            // Delayed so it runs after the press callback has cleared alreadySubscribed; an
            // immediate call would find the guard still set.
            Invoke("SubscribeIfNotAlready", waitTimeToPressButtonToExit);
            notTheEndObj.SetActive(true);
            pressAnyKeyObj.SetActive(true);
        }
    }

    private void SubscribeIfNotAlready() {

        if (!alreadySubscribed) {

            alreadySubscribed = true;
            InputSystem.onAnyButtonPress.CallOnce(ctrl => {//CallOnce unsubscribes after the next button press

                PerformDefeatScreenButtonPressedLogic();

                alreadySubscribed = false;
            });
        } 
    }
}
