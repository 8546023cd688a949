/*
 * Deactivates a pooled object and, if Awake found an orange boss, first adds it back to that
 * boss's pool list at the world origin; with returnToPoolAfterTime set, this happens by itself
 * timeToReturnToPool seconds after each enable.
 */
using UnityEngine;

public class ReturnToBossOrangePoolScript : MonoBehaviour
{
    private BossOrange bossOrange;
    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;
    private float startTime;

    private void Awake()
    {
        bossOrange = FindObjectOfType<BossOrange>();
    }

    private void OnEnable()
    {
        // Reset on every enable, so a reused object times from its reactivation.
        startTime = Time.time;
    }

    private void Update()
    {
        if (returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool)
        {
            ReturnToPool();
        }
    }

    public void ReturnToPool()
    {
        if(gameObject != null)
        {
            if(bossOrange!= null)
            {
                bossOrange.gameObjectPoolBossOrange.Add(gameObject);
                gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            }
            gameObject.SetActive(false);
        }
    }
}
