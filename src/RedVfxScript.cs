/*
 * Shows only the effect object at index redVfxState, a static shared by all instances, when
 * enabled, and hides every one when disabled. An index outside the array shows none.
 */
using UnityEngine;

public class RedVfxScript : MonoBehaviour {
    [SerializeField] GameObject[] vfxObjs;
    public static int redVfxState = 0;

    private void OnEnable() {
        for(int i = 0; i < vfxObjs.Length; i++) {
            if(i == redVfxState) {
                vfxObjs[i].SetActive(true);
            }
        }
    }

    private void OnDisable() {
        for(int i = 0; i < vfxObjs.Length; i++) {
            vfxObjs[i].SetActive(false);
        }
    }
}
