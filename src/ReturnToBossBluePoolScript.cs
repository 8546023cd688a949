using UnityEngine;

/// <summary>
/// Sends pooled objects back after a set time measured with Time.time.
/// </summary>
public class ReturnToBossBluePoolScript : MonoBehaviour {

    // Code for a boss blue object that needs to return to pool but doesn't have a gameNotPaused to be able to use it with the invoke method
    private BossBlue bossBlue;
    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;
    private float startTime;
    private void Awake() {
        bossBlue = FindObjectOfType<BossBlue>();
    }

    private void OnEnable() {
        startTime = Time.time;
    }

    private void Update() {
        // Only runs when returnToPoolAfterTime is enabled; otherwise ReturnToPool must be called
        // from outside.
        if (returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool) ReturnToPool();
    }

    public void ReturnToPool() {
        // Without a boss the object is still reset and disabled but not added to the pool.
        if (bossBlue != null) {
            bossBlue.gameObjectPoolBossBlue.Add(this.gameObject);
        }
        this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        this.gameObject.SetActive(false);
    }
}
