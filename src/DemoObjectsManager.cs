/*
 * On Awake in Demo mode, activates one list of objects and deactivates another; in any other mode
 * both keep the states set in the scene.
 */
using UnityEngine;

public class DemoObjectsManager : MonoBehaviour {
    
    [SerializeField] private GameObject[] objsToActivateIfDemo;
    [SerializeField] private GameObject[] objsToDeactivateIfDemo;

    private void Awake() {

        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo) {

            for (int i = 0; i < objsToActivateIfDemo.Length; i++) {
                
                objsToActivateIfDemo[i].SetActive(true);
            }

            for (int i = 0; i < objsToDeactivateIfDemo.Length; i++) {
                
                objsToDeactivateIfDemo[i].SetActive(false);
            }
        }
    }
}
