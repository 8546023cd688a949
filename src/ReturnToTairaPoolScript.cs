/*
 * Sends its object back to the Taira boss pool, either when ReturnToPool is called or, while
 * returnAfterTime is set, once timeToReturn seconds have passed since the last enable or timer
 * reset.
 */
using UnityEngine;

public class ReturnToTairaPoolScript : MonoBehaviour
{
    [SerializeField]
    private bool returnAfterTime;

    [SerializeField]
    private float timeToReturn;

    private TairaBossScript tairaBoss;

    private float startTime;

    private bool returnAfterTimeInitialState;

    private void Awake()
    {
        // Keeps the inspector value so that OnEnable can restore it after ResetReturnToPoolTimer
        // has forced timing on.
        returnAfterTimeInitialState = returnAfterTime;
    }

    private void OnEnable()
    {
        startTime = Time.time;

        returnAfterTime = returnAfterTimeInitialState;
    }

    private void Update()
    {
        if (returnAfterTime && Time.time >= startTime + timeToReturn)
        {
            ReturnToPool();
        }
    }

    public void ResetReturnToPoolTimer()
    {
        startTime = Time.time;
        returnAfterTime = true;
    }

    public void ReturnToPool()
    {
        if (tairaBoss == null)
        {
            tairaBoss = FindObjectOfType<TairaBossScript>();
        }

        tairaBoss.ReturnToPool(gameObject);
    }
}
