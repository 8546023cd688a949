/*
 * Returns a pooled boss object to the boss's pool list, either when ReturnToPool is called
 * directly or after a set time when the timer flag is on.
 */
using UnityEngine;

public class ReturnToBossCrimsonPool : MonoBehaviour
{
    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;

    private float startTime;
    private BossCrimson bossCrimson;

    private void Awake()
    {
        bossCrimson = FindObjectOfType<BossCrimson>();
    }
    
    private void OnEnable()
    {
        // The timer restarts on each enable, so a reused object gets its full time again.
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
        if (bossCrimson != null)
        {
            bossCrimson.gameObjectPoolBossCrimson.Add(gameObject);
        }
        
        // The transform is reset to the origin before deactivation, which also stops Update from
        // firing again.
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        gameObject.SetActive(false);
    }
}
