/*
 * Exposes parameterless public methods that each invoke one of seven serialized UnityEvents, so a
 * caller that can only target a method by name can trigger inspector-wired responses. An eighth
 * event fires only on the first call after each enable, because OnEnable clears the flag that this
 * call sets.
 */
using UnityEngine;
using UnityEngine.Events;

public class CallAnimationTriggerScript : MonoBehaviour
{
    [SerializeField] private UnityEvent animationTriggerEvent;
    [SerializeField] private UnityEvent animationTriggerEvent2;
    [SerializeField] private UnityEvent animationTriggerEvent3;
    [SerializeField] private UnityEvent animationTriggerEvent4;
    [SerializeField] private UnityEvent animationTriggerEvent5;
    [SerializeField] private UnityEvent animationTriggerEvent6;
    [SerializeField] private UnityEvent animationTriggerEvent7;
    [SerializeField] private UnityEvent oncePerEnableAnimationTriggerEvent;

    private bool alreadyCalled;

    private void OnEnable()
    {
        // Resetting here lets the once-per-enable event fire again each time the object is
        // re-enabled, for example when it is reused.
        alreadyCalled = false;
    }

    #region No parameters
    public void CallAnimationTriggerEvent()
    {
        // The null check skips an event field that was never set up; an empty UnityEvent invokes
        // nothing.
        if (animationTriggerEvent != null)
        {
            animationTriggerEvent.Invoke();
        }
    }

    public void CallAnimationTriggerEvent2()
    {
        if (animationTriggerEvent2 != null)
        {
            animationTriggerEvent2.Invoke();
        }
    }

    public void CallAnimationTriggerEvent3()
    {
        if (animationTriggerEvent3 != null)
        {
            animationTriggerEvent3.Invoke();
        }
    }

    public void CallAnimationTriggerEvent4()
    {
        if (animationTriggerEvent4 != null)
        {
            animationTriggerEvent4.Invoke();
        }
    }
    
    public void CallAnimationTriggerEvent5()
    {
        if (animationTriggerEvent5 != null)
        {
            animationTriggerEvent5.Invoke();
        }
    }

    public void CallAnimationTriggerEvent6()
    {
        if (animationTriggerEvent6 != null)
        {
            animationTriggerEvent6.Invoke();
        }
    }

    public void CallAnimationTriggerEvent7()
    {
        if (animationTriggerEvent7 != null)
        {
            animationTriggerEvent7.Invoke();
        }
    }
    #endregion

    public void CallOncePerEnableAnimationTriggerEvent()
    {
        // The flag is set before Invoke, so a listener that calls this method again during the
        // invoke does not fire the event a second time.
        if(alreadyCalled == false && oncePerEnableAnimationTriggerEvent != null)
        {
            alreadyCalled = true;
            oncePerEnableAnimationTriggerEvent.Invoke();
        }
    }
}
