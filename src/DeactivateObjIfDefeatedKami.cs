/*
 * Hides its object on Awake when the defeated-kami count lies in the inclusive range min to max;
 * with min 2 and max 3 it hides after two or three defeats.
 */
using UnityEngine;

public class DeactivateObjIfDefeatedKami : MonoBehaviour
{
    [SerializeField] private int minNumberOfDefeatedKamiToDeactivate;
    [SerializeField] private int maxNumberOfDefeatedKamiToDeactivate;

    private void Awake() {

        if (DataSingleton.defeatedKamiList.Count >= minNumberOfDefeatedKamiToDeactivate && DataSingleton.defeatedKamiList.Count <= maxNumberOfDefeatedKamiToDeactivate) {
            
            gameObject.SetActive(false);
        }
    }
}
