/*
 * Sends pooled boss projectiles and effects back to the boss's pool, either after a set time or
 * when ReturnToPool or ReturnParentToPool is called. ReturnToPool unparents the object; both
 * methods add it to gameObjectPoolBossPink, reset its position and rotation, and deactivate it.
 */
using UnityEngine;

public class ReturnToBossPinkPoolScript : MonoBehaviour
{
    private BossPink bossPink;
    [SerializeField] private bool returnToPoolAfterTime;
    [SerializeField] private float timeToReturnToPool;
    [SerializeField] private GameObject targetOverride;

    private float startTime;
    void Awake()
    {
        bossPink = FindObjectOfType<BossPink>();
    }

    private void OnEnable()
    {
        // Reset on every activation so that a reused object gets its full time again.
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
        // When targetOverride is set, it is returned instead of this object. The activeSelf check
        // keeps an object that has already been returned from being added to the pool twice.
        if (targetOverride != null)
        {
            if (targetOverride.activeSelf)
            {
                targetOverride.transform.parent = null;
                bossPink.gameObjectPoolBossPink.Add(targetOverride);
                targetOverride.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
                targetOverride.SetActive(false);
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                transform.parent = null;
                bossPink.gameObjectPoolBossPink.Add(gameObject);
                gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
                gameObject.SetActive(false);
            }
        }
    }

    public void ReturnParentToPool()
    {
        // Expects this object to have a parent. Unlike ReturnToPool, this method does not unparent
        // the returned object.
        if (transform.parent.gameObject.activeSelf)
        {
            bossPink.gameObjectPoolBossPink.Add(transform.parent.gameObject);
            transform.parent.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            transform.parent.gameObject.SetActive(false);
        }
    }
}
