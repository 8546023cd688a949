/*
 * Returns an object to the pool of the boss found in Awake. The object is either its own
 * GameObject, a configured targetOverride, or its parent, returned on demand or timeToReturn
 * seconds after each enable. Each path resets the transform, adds the object to
 * gameObjectPoolBossRed and deactivates it.
 */
using UnityEngine;

public class ReturnToRedPoolScript : MonoBehaviour {
    BossRed bossRed;
    [SerializeField] bool returnAfterTime = false;
    [SerializeField] float timeToReturn = 0.0f;
    [SerializeField] GameObject targetOverride = null;
    private float startTime;

    void Awake() {
        bossRed = GameObject.FindObjectOfType<BossRed>();
    }

    private void OnEnable() {
        startTime = Time.time;
    }
    private void Update() {
        if(returnAfterTime && Time.time >= startTime + timeToReturn) {
            ReturnToPool();
        }
    }
    public void ReturnToPool() {
        if(targetOverride != null) {
            // The activeSelf check stops an inactive object that is already pooled from being
            // added twice, for example when the timer and an explicit call both fire.
            if(targetOverride.activeSelf) {
                // Detaching means the object's later activation doesn't depend on its former
                // parent being active.
                targetOverride.transform.parent = null;
                bossRed.gameObjectPoolBossRed.Add(targetOverride);
                targetOverride.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
                targetOverride.SetActive(false);
            }
        }
        else {
            if(this.gameObject.activeSelf) {
                this.transform.parent = null;
                bossRed.gameObjectPoolBossRed.Add(this.gameObject);
                this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike ReturnToPool, the parent is neither unparented nor checked for null. Deactivating it
    /// also stops this child, including its timer.
    /// </summary>
    public void ReturnParentToPool() {
        if(this.transform.parent.gameObject.activeSelf) {
            bossRed.gameObjectPoolBossRed.Add(this.transform.parent.gameObject);
            this.transform.parent.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            this.transform.parent.gameObject.SetActive(false);
        }
    }
}
