/*
 * Pooled helper that can send its object back to the boss's pool automatically, a set time after
 * each enable, or on a direct ReturnToPool call.
 */
using UnityEngine;

public class ReturnToBossGreenPoolScript : MonoBehaviour
{
    private BossGreen bossGreen;

    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;

    private float startTime;

    private void Awake()
    {
        bossGreen = FindObjectOfType<BossGreen>();
    }

    private void OnEnable()
    {
        // Reset on each enable so the timer counts from reuse.
        startTime = Time.time;
    }
    void Update()
    {
        // Enabled at 10 s with a 2 s delay, it returns on the first frame at or after 12 s.
        if (returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool)
        {
            ReturnToPool();
        }
    }

    public void ReturnToPool()
    {
        bossGreen.gameObjectPoolBossGreen.Add(this.gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        gameObject.SetActive(false);
    }
}
