/*
 * Counts down timeToActivate seconds of scaled game time each time the object is enabled, then
 * swaps two groups of objects once. On enable the first group is hidden and the second shown; when
 * the time is up the first is shown and the second hidden.
 */
using UnityEngine;

public class SetActiveAfterTimeScript : MonoBehaviour
{
   bool alreadyActivated;
   [SerializeField] GameObject[] objectsToActivate;
   [SerializeField] GameObject[] objectsToDeactivate;
   [SerializeField] float timeToActivate;
   float startTime;

   /// <summary>
   /// Each re-enable resets both groups and restarts the timer, so the swap can happen again.
   /// </summary>
   void OnEnable ()
   {
      alreadyActivated = false;
      startTime = Time.time;

      for (int i = 0; i < objectsToActivate.Length; i++)
      {
         objectsToActivate[i].SetActive(false);
      }

      for (int i = 0; i < objectsToDeactivate.Length; i++)
      {
         objectsToDeactivate[i].SetActive(true);
      }
   }

   void Update ()
   {
      if (!alreadyActivated)
      {
         // Uses Time.time, so the wait pauses while the game's time scale is zero.
         if (Time.time >= startTime + timeToActivate)
         {
            alreadyActivated = true;

            for (int i = 0; i < objectsToActivate.Length; i++)
            {
               objectsToActivate[i].SetActive(true);
            }

            for (int i = 0; i < objectsToDeactivate.Length; i++)
            {
               objectsToDeactivate[i].SetActive(false);
            }
         }
      }  
   }
}
