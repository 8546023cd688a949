/*
 * Destroys its GameObject timeToDestroy scaled seconds after each enable, through Invoke.
 */
using UnityEngine;

public class DestroyAfterTimeScript : MonoBehaviour
{
    [SerializeField] private float timeToDestroy;

    private void OnEnable() {

        Invoke("DestroyIfPossible", timeToDestroy);
    }

    private void DestroyIfPossible() {

        if (gameObject != null) {

            Destroy(gameObject);
        }
    }
}
