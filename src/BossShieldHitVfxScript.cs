/*
 * Returns a pooled shield-hit effect to the orange boss's pool once timeToDisable seconds have
 * passed since it was enabled. It resets the transform and deactivates itself on return.
 */
using UnityEngine;
using UnityEngine.Events;

public class BossShieldHitVfxScript : MonoBehaviour
{
    [SerializeField] private float timeToDisable = 0.7f;
    public static bool parry;
    private float startTime;
    private BossOrange bossOrange;

    private void Awake()
    {
        bossOrange = FindObjectOfType<BossOrange>();
    }
    private void OnEnable()
    {
        startTime = Time.time;
    }
    private void Update()
    {
        if (gameObject.activeSelf && Time.time >= startTime + timeToDisable)
        {
            ReturnToBossOrangePool();
        }
    }
    private void ReturnToBossOrangePool()
    {
        if (gameObject != null && bossOrange != null)
        {
            // The object is added back to the pool list before it is deactivated. OnEnable
            // restarts the timer on its next use.
            bossOrange.gameObjectPoolBossOrange.Add(gameObject);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            gameObject.SetActive(false);
        }
    }

}
