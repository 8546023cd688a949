/*
 * Places one ball per remaining retry evenly on a circle, starting at the top. The parent object
 * spins at rotatingSpeed degrees per second of real time.
 */
using UnityEngine;

public class PauseRetriesScript : MonoBehaviour
{
    [SerializeField] private GameObject[] ballArray;
    [SerializeField] private GameObject rotatingObj;
    [SerializeField] private float rotatingSpeed = 20f;
    [SerializeField] private float ballDistanceFromCenter = 0.185f;

    private float lastTimeUpdate;

    private void OnEnable()
    {
        float angle = 90;
        Vector2 targetPosition = Vector2.zero;

        for (int i = 0; i < ballArray.Length; i++)
        {
            if (i < DataSingleton.NumberOfRetriesLeft)
            {
                targetPosition.Set(ballDistanceFromCenter * Mathf.Cos(angle * Mathf.Deg2Rad), ballDistanceFromCenter * Mathf.Sin(angle * Mathf.Deg2Rad));
                ballArray[i].transform.localPosition = targetPosition;
                // Uses integer division: with 3 retries the step is 120°, giving 90°, 210° and
                // 330°; with 7 it is 51°, so the spacing is not exact. The step is computed only
                // inside this branch, so zero retries never divides.
                angle += (360 / DataSingleton.NumberOfRetriesLeft);
                ballArray[i].SetActive(true);
            }

            else
            {
                ballArray[i].SetActive(false);
            }
        }

        lastTimeUpdate = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        // realtimeSinceStartup is unaffected by timeScale, so the spin continues while time is
        // scaled to zero.
        rotatingObj.transform.Rotate(0, 0, rotatingSpeed * (Time.realtimeSinceStartup - lastTimeUpdate));
        lastTimeUpdate = Time.realtimeSinceStartup;
    }
}
