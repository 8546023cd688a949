/*
 * Hides an object a set number of scaled-time seconds after this component is enabled; each
 * re-enable restarts the count.
 */
using UnityEngine;

public class DeactivateAfterTimeScript : MonoBehaviour
{
    [SerializeField] private float timeToDeactivate;
    [SerializeField] private GameObject targetOverride;

    private float startTime;

    private void OnEnable() {

        startTime = Time.time;
    }

    private void Update() {

        if (Time.time >= startTime + timeToDeactivate) {

            DeactivateIfPossible();
        }
    }

    /// <summary>
    /// An active targetOverride is hidden in place of this object; if it is unset or already
    /// inactive, this object is hidden.
    /// </summary>
    private void DeactivateIfPossible() {

        if (targetOverride != null && targetOverride.activeSelf) {

            targetOverride.SetActive(false);
        }
        else if (gameObject.activeSelf) {

            gameObject.SetActive(false);
        }
    }
}
