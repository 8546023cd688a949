/*
 * Invokes anyButtonEvent on the next button press from any device, but only once presses are
 * allowed: one frame plus delayToAllowAnyButtonPress of unscaled time after Start, or after a
 * manual SubscribeAfterTime call. Each subscription reacts to a single press, so it has to be
 * armed again to react again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.EventSystems;

public class AnyButtonEventScript : MonoBehaviour
{
    private bool alreadySubscribed = false;
    public UnityEvent anyButtonEvent;

    [SerializeField] private float delayToAllowAnyButtonPress;

    [SerializeField] private bool dontSubscribeAutomatically;

    private void Start()
    {
        if (!dontSubscribeAutomatically)
        {
            SubscribeAfterTime();
        }
    }

    /// <summary>
    /// To be used if dontSubscribeAutomatically is true, calls ActuallySubscribe after a while
    /// </summary>
    public void SubscribeAfterTime()
    {
        StartCoroutine(nameof(Coroutine));
    }
    
    private IEnumerator Coroutine()
    {
        yield return null; //wait a frame
        // The realtime wait keeps counting when Time.timeScale is 0, for example in a paused menu.
        yield return new WaitForSecondsRealtime(delayToAllowAnyButtonPress);

        ActuallySubscribe();
    }

    private void ActuallySubscribe()
    {
        if (alreadySubscribed == false)
        {
            alreadySubscribed = true;

            // CallOnce drops the listener after the first press, and clearing alreadySubscribed
            // then lets a later SubscribeAfterTime arm it again; until that press, the flag blocks
            // duplicate listeners.
            InputSystem.onAnyButtonPress.CallOnce(ctrl =>
            {
                OnAnyInput();

                alreadySubscribed = false;
            });
        }
    }

    private void OnAnyInput()
    {
        StartCoroutine(DelayEnableUI());
    }

    private IEnumerator DelayEnableUI() //is delayed to avoid sending inputs to the UI
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;

        anyButtonEvent.Invoke();
    }
}
