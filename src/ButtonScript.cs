using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays the menu button sounds: hover on select and click on submit. The selection that a menu
/// makes by itself when it opens is silent: menus call ResetFirstHoverSoundSkip as they open.
/// </summary>
public class ButtonScript : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    [SerializeField] private bool scrollMenuButton;

    private static bool skipNextHoverSound;

    public static void ResetFirstHoverSoundSkip()
    {
        skipNextHoverSound = true;
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (skipNextHoverSound)
        {
            skipNextHoverSound = false;
            return;
        }

        AudioSingletonScript.Instance.PlayOneShot(scrollMenuButton ? AudioSingletonScript.Instance.fmodEventsData.buttonHoverScrollMenu : AudioSingletonScript.Instance.fmodEventsData.buttonHoverBlackMenu, transform.position);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        AudioSingletonScript.Instance.PlayOneShot(scrollMenuButton ? AudioSingletonScript.Instance.fmodEventsData.buttonClickScrollMenu : AudioSingletonScript.Instance.fmodEventsData.buttonClickBlackMenu, transform.position);
    }
}
