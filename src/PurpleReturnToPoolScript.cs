/*
 * Returns its object to the main boss's pool, either through ReturnToPool or, when
 * returnToPoolAfterTime is set, timeToReturnToPool seconds after each enable.
 */
using UnityEngine;

public class PurpleReturnToPoolScript : MonoBehaviour
{
    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;
    private float startTime;

    private void OnEnable()
    {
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
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }
}
