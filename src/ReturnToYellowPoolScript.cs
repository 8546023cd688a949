/*
 * Returns a pooled effect to BossYellow's pool, either when ReturnToPool is called or, if enabled,
 * a set time after each activation.
 */
using UnityEngine;

public class ReturnToYellowPoolScript : MonoBehaviour
{
    private BossYellow bossYellow;

    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;
    private float startTime;

    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>();
    }

    private void OnEnable()
    {
        // Reset on every activation so a reused object restarts its timer.
        startTime = Time.time;
    }

    void Update()
    {
        if (returnToPoolAfterTime)
        {
            if (Time.time >= startTime + timeToReturnToPool)
            {
                ReturnToPool();
            }
        }
    }

    public void ReturnToPool()
    {
        // Unparented first so the pooled object no longer follows whatever held it.
        transform.parent = null;
        bossYellow.gameObjectPoolBossYellow.Add(gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        gameObject.SetActive(false);
    }
}
