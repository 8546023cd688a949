/*
 * Returns a spawned object to the player's object pool, either when called or after a set time
 * from being enabled. It resets the transform and deactivates the object. Objects marked as
 * excluded are never added to the pool.
 */
using UnityEngine;

public class ReturnToPlayerPoolScript : MonoBehaviour
{
    [SerializeField]
    private bool excludeFromPlayerPool;
    [SerializeField]
    private bool returnToPoolAfterTime;
    [SerializeField]
    private float timeToReturnToPool;

    private float startTime;

    private void OnEnable()
    {
        // Set on every enable, so each reuse from the pool restarts the timer.
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (returnToPoolAfterTime && Time.time >= startTime + timeToReturnToPool)
        {
            ReturnToPool();
        }
    }

    public void ReturnToPool()
    {
        // Skips adding to the pool if no player reference exists.
        if (gameObject != null && GameMaster.playerStaticRef != null && !excludeFromPlayerPool)
        {
            GameMaster.playerStaticRef.gameObjectPoolPlayer.Add(gameObject);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
            gameObject.SetActive(false);
        }
    }
}
