/*
 * Puts its GameObject back into the pool of the rain handler found once in Awake, resetting the
 * transform and deactivating the object. With no timer of its own, ReturnToPool has to be called
 * from outside.
 */
using UnityEngine;

public class ReturnToRedArenaPoolScript : MonoBehaviour {
    RedArenaRainParticlesHandlerScript redArenaParticlesHandler;

    void Awake() {
        redArenaParticlesHandler = GameObject.FindObjectOfType<RedArenaRainParticlesHandlerScript>();
    }

    public void ReturnToPool() {
        redArenaParticlesHandler.redArenaObjPool.Add(this.gameObject);
        this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        this.gameObject.SetActive(false);
    }
}
