/*
 * Shows the sliding-door overlay only when DataSingleton.ShouldActivateUiDoor is set, consuming
 * that flag, and plays the door-open sound when the overlay appears.
 */
using UnityEngine;

public class UiDoorHubScript : MonoBehaviour
{
    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.slidingDoorOpen,
            Camera.main.transform.position);
    }

    private void Awake()
    {
        if (!DataSingleton.ShouldActivateUiDoor)
        {
            gameObject.SetActive(false);
        }
        else
        {
            DataSingleton.ShouldActivateUiDoor = false;
        }
    }
}
