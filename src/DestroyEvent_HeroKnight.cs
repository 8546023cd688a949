/*
 * Destroys its own game object whenever destroyEvent is called.
 */
using UnityEngine;

public class DestroyEvent_HeroKnight : MonoBehaviour {

    public void destroyEvent() {
        Destroy(gameObject);
    }
}
