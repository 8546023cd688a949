/*
 * Coordinates options-menu transitions through one shared fade panel and one shared static event.
 * SetThisTransitionEventAsStatic stores a handler's event as the pending transition and toggles
 * the fade panel. If the panel was active, it is hidden and the event runs at once; otherwise the
 * panel is shown and the event is left for CallTransitionEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class OptionsMenuTransitionsHandler : MonoBehaviour
{
    public static UnityEvent staticTransitionEvent;
    public UnityEvent thisTransitionEvent;
    public UnityEvent consoleTransitionEvent;

    [SerializeField] private OptionsMenuTransitionsHandler fadePanel;
    [SerializeField] private bool hasMainFadePanel;
    private static OptionsMenuTransitionsHandler staticFadePanel;

    private void Awake()
    {
        if (fadePanel != null)
        {
            // Any handler with fadePanel assigned overwrites the shared panel, so the last Awake
            // to run wins.
            staticFadePanel = fadePanel;
        }
    }

    private void OnDisable()
    {
        // Only handlers flagged hasMainFadePanel hide the shared panel when they are disabled.
        if (hasMainFadePanel && staticFadePanel != null)
        {
            staticFadePanel.gameObject.SetActive(false);
        }
    }

    public void CallTransitionEvent()
    {
        if (staticTransitionEvent != null)
        {
            staticTransitionEvent.Invoke();
        }
    }

    public void SetThisTransitionEventAsStatic()
    {
        staticTransitionEvent = thisTransitionEvent;
        // Requires some handler's Awake to have set staticFadePanel first.
        if (staticFadePanel.gameObject.activeSelf)
        {
            staticFadePanel.gameObject.SetActive(false);
            staticTransitionEvent.Invoke();
        }

        else
        {
            ButtonScript.ResetFirstHoverSoundSkip();
            staticFadePanel.gameObject.SetActive(true);
        }
    }

    public void CallLocalTransitionEvent()
    {
        thisTransitionEvent.Invoke();
    }

    public static bool CheckIfStaticFadePanelIsActive()
    {
        return staticFadePanel.gameObject.activeSelf;
    }
}
