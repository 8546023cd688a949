/*
 * Puts its own GameObject back into the first boss's object pool. This happens when ReturnToPool
 * is called, or automatically timeToReturnToPool seconds after each enable when
 * returnToPoolAfterTime is set. A return resets the transform and deactivates the object, and does
 * nothing when there is no first boss.
 */
using UnityEngine;

public class ReturnToBossRedPoolScript : MonoBehaviour {
    [SerializeField] bool returnToPoolAfterTime = false;
    [SerializeField] float timeToReturnToPool = 0.0f;
    private float startTime;

    private void OnEnable() {
        // The timer restarts on every enable, so each reuse from the pool gets the full time.
        startTime = Time.time;
    }
    private void Update() {
        if(returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool) {
            ReturnToPool();
        }
    }
    public void ReturnToPool() {
        if(BossRed.firstBossRed != null) {
            BossRed.firstBossRed.gameObjectPoolBossRed.Add(this.gameObject);
            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            this.gameObject.SetActive(false);
        }
    }
}
