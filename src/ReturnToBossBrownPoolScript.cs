/*
 * Sends a pooled boss object back to the boss pool, either when ReturnToPool is called or
 * automatically timeToReturnToPool seconds after each enable.
 */
using UnityEngine;

public class ReturnToBossBrownPoolScript : MonoBehaviour
{
    BossBrown bossBrown;

    [SerializeField] bool returnToPoolAfterTime;
    [SerializeField] float timeToReturnToPool;

    float startTime;

    void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnEnable()
    {
        startTime = Time.time;
    }

    void Update()
    {
        // The timer runs only when returnToPoolAfterTime is set. For example, enabled at t 10 with
        // a time of 2, it returns at the first frame where t is at least 12.
        if (returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool)
        {
            ReturnToPool();
        }
    }

    public void ReturnToPool()
    {
        bossBrown.gameObjectPoolBossBrown.Add(gameObject);

        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));

        gameObject.SetActive(false);
    }
}
