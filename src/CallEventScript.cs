/*
 * Forwards Unity lifecycle callbacks and 2D trigger contacts to UnityEvents set in the inspector,
 * so scene objects can react without custom scripts. OnEnable also records the enable time and
 * rearms a one-shot delayed event. Update then fires that event once delayedEventDelay seconds of
 * scaled time have passed.
 */
using UnityEngine;
using UnityEngine.Events;

public class CallEventScript : MonoBehaviour
{
    // Unity events called by this outside monobehaviour
    public UnityEvent onAwakeEvent;
    public UnityEvent onEnableEvent;
    public UnityEvent onStartEvent;
    public UnityEvent onDisableEvent;
    public UnityEvent onTriggerEnterEvent;
    public UnityEvent onTriggerStayEvent;
    public UnityEvent onTriggerExitEvent;
    public UnityEvent delayedEvent;

    // Public fields
    [SerializeField] private float delayedEventDelay;
    /// <summary>
    /// Time.time at the last OnEnable; the delay is measured from here, so re-enabling the object
    /// restarts the countdown.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Set once delayedEvent fires, so Update invokes it only once per enable.
    /// </summary>
    private bool alreadyCalledDelayedEvent;

    // Call events on these monobehaviour events
    private void Awake()
    {
        if (onAwakeEvent != null)
        {
            onAwakeEvent.Invoke();
        }
    }

    private void OnEnable()
    {
        if (onEnableEvent != null)
        {
            onEnableEvent.Invoke();
        }

        alreadyCalledDelayedEvent = false;
        startTime = Time.time;
    }

    private void Start()
    {
        if (onStartEvent != null)
        {
            onStartEvent.Invoke();
        }
    }

    private void Update()
    {
        if (!alreadyCalledDelayedEvent)
        {
            if (delayedEvent != null)
            {
                // Uses scaled Time.time, so a timeScale of 0 holds the delayed event back.
                // Example: enabled at 10 s with a delay of 2, it fires on the first frame where
                // Time.time is at least 12.
                if (Time.time >= (startTime + delayedEventDelay))
                {
                    alreadyCalledDelayedEvent = true;
                    delayedEvent.Invoke();
                }
            }
        }
    }

    private void OnDisable()
    {
        if (onDisableEvent != null)
        {
            onDisableEvent.Invoke();
        }
    }

    /// <summary>
    /// The collider argument is ignored, so a 2D trigger contact with any collider fires the event.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (onTriggerEnterEvent != null)
        {
            onTriggerEnterEvent.Invoke();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (onTriggerStayEvent != null)
        {
            onTriggerStayEvent.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (onTriggerExitEvent != null)
        {
            onTriggerExitEvent.Invoke();
        }
    }
}
