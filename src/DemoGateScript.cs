/*
 * A scene door that stays open only while kamiIndex, compared as the Kami enum value, is absent
 * from the defeated list; a closed gate is tinted black and ignores the player. While the player
 * is in its trigger, grounded and holding up, it sets the boss level, shows the load screen and
 * loads sceneToLoad.
 */
using FMODUnity;
using UnityEngine;

public class DemoGateScript : MonoBehaviour
{
    [SerializeField] private int sceneToLoad;
    [SerializeField] private PopUpScript inputObj;
    [SerializeField] private GameObject loadScreen;
    [SerializeField] private int[] bossFightLevelsArray;
    [SerializeField] private int kamiIndex;

    private bool playerInsideTrigger;
    private bool isChangingScene;
    private bool gateActive;

    private Player player;

    private void Awake() {

        isChangingScene = false;
        playerInsideTrigger = false;
        player = FindObjectOfType<Player>();
    }

    private void Start() {

        gateActive = CheckIfGateIsOpen();

        if (!gateActive) {

            GetComponent<SpriteRenderer>().color = Color.black;
        }
    }

    private void Update() {

        if (gateActive && !isChangingScene && playerInsideTrigger && player.InputHandler.UpModifierInput && player.IsGrounded) {

            // Indexed by the defeat count, so the array needs an entry for every count possible on
            // entry; two defeats read element 2.
            DataSingleton.BossFightLevel = bossFightLevelsArray[DataSingleton.defeatedKamiList.Count];
            loadScreen.SetActive(true);
            // Keeps the load from starting again on following frames.
            isChangingScene = true;
            FindObjectOfType<GameMaster>().LoadSceneByIndex(sceneToLoad);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        
        if (other.CompareTag("PlayerTag") && gateActive) {
            
            inputObj.ActivateObj();
            playerInsideTrigger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other) {

        if (other.CompareTag("PlayerTag") && gateActive) {
            
            inputObj.SetIsRegressingToTrue();
            playerInsideTrigger = false;
        }
    }

    private bool CheckIfGateIsOpen() {

        bool workBool = true;

        for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++) {
            
            if ((int)DataSingleton.defeatedKamiList[i] == kamiIndex) {//if defeated kami index is equal to the target kami
                
                workBool = false;
            }
        }

        return workBool;
    }
}
