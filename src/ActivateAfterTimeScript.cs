/*
 * Waits a set number of seconds after each enable, then turns on every listed object; disabling
 * this component turns them all back off, so the delay restarts on the next enable.
 */
using UnityEngine;

public class ActivateAfterTimeScript : MonoBehaviour
{
    [SerializeField] private GameObject[] objsToActivate;

    [SerializeField] private float timeToActivateObjs;

    private float startTime;
    private bool alreadyActivated;

    private void OnEnable()
    {
        alreadyActivated = false;
        startTime = Time.time;
    }

    private void Update()
    {
        // alreadyActivated makes this fire once per enable; with a delay of 0 it fires on the
        // first Update.
        if(alreadyActivated == false && Time.time >= startTime + timeToActivateObjs)
        {
            alreadyActivated = true;

            for (int i = 0; i < objsToActivate.Length; i++)
            {
                objsToActivate[i].SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < objsToActivate.Length; i++)
        {
            if (objsToActivate[i] != null)
            {
                objsToActivate[i].SetActive(false);
            }
        }
    }
}
