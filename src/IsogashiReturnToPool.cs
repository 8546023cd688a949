/*
 * Sends a pooled object back to IsogashiScript's pool, either on demand or once timeToReturn
 * seconds have passed since it was enabled or re-armed.
 */
using UnityEngine;

public class IsogashiReturnToPool : MonoBehaviour
{
    [SerializeField] bool returnAfterTime;
    [SerializeField] float timeToReturn;
    IsogashiScript isogashiScript;
    float startTime;
    bool returnAfterTimeInitialState;

    void Awake()
    {
        // Keeps the Inspector value so each reuse from the pool starts with the same auto-return
        // setting, even after ResetReturnToPoolTimer switched it on.
        returnAfterTimeInitialState = returnAfterTime;
    }

    void OnEnable()
    {
        startTime = Time.time;
        returnAfterTime = returnAfterTimeInitialState;
    }

    void Update()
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
        // The pool owner is looked up on the first return and cached for later ones.
        if (isogashiScript == null)
        {
            isogashiScript = FindObjectOfType<IsogashiScript>();
        }
        isogashiScript.ReturnToPool(gameObject);
    }
}
