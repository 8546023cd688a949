/*
 * Puts a pooled Cyan-boss object back into the boss's pool list. This happens on demand, or, when
 * returnAfterTime is set, once timeToReturn seconds have passed since each activation. The object
 * returned is targetOverride when one is set, otherwise this object; ReturnParentToPool returns
 * the parent instead.
 */
using UnityEngine;

public class ReturnToBossCyanPoolScript : MonoBehaviour
{
    private BossCyan bossCyan;
    [SerializeField] private bool returnAfterTime;
    [SerializeField] private float timeToReturn;
    [SerializeField] private GameObject targetOverride;

    private float startTime;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        startTime = Time.time;
    }

    private void Update()
    {
        if (returnAfterTime)
        {
            if (Time.time >= startTime + timeToReturn)
            {
                ReturnToPool();
            }
        }
    }

    public void ReturnToPool()
    {
        if (targetOverride != null)
        {
            // The activeSelf check keeps repeated calls from adding the same object to the pool
            // list twice.
            if (targetOverride.activeSelf)
            {
                bossCyan.gameObjectPoolBossCyan.Add(targetOverride);
                targetOverride.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
                targetOverride.SetActive(false);
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                bossCyan.gameObjectPoolBossCyan.Add(gameObject);
                gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
                gameObject.SetActive(false);
            }
        }
    }

    // Sometimes used for attacks with multiple projectiles, such as central shots
    public void ReturnParentToPool()
    {
        // Needs a parent transform; without one, transform.parent is null and this line throws.
        if (transform.parent.gameObject.activeSelf)
        {
            bossCyan.gameObjectPoolBossCyan.Add(transform.parent.gameObject);
            transform.parent.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            transform.parent.gameObject.SetActive(false);
        }
    }
}
