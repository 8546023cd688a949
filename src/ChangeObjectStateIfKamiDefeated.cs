/*
 * Toggles the active state of a target object, or of this GameObject when no override is set, once
 * per call. The toggle happens when the defeated-kami list contains any listed kami id, or when
 * its count equals any listed count. Nothing happens while the list is null.
 */
using UnityEngine;

public class ChangeObjectStateIfKamiDefeated : MonoBehaviour
{
    [SerializeField] private GameObject objToChangeOverride = null;
    [SerializeField] private int[] defeatedKamiToTriggerStateChange = null;
    [SerializeField] private int[] defeatedKamiCountsToChangeState = null;

    public void ChangeObjectStateIfTargetKamiDefeated()
    {
        if (DataSingleton.defeatedKamiList != null)
        {
            bool shouldChangeState = false;

            for (int i = 0; i < defeatedKamiToTriggerStateChange.Length; i++)
            {
                for (int x = 0; x < DataSingleton.defeatedKamiList.Count; x++)
                {
                    // Each kami entry is cast to int before being compared with the configured
                    // ids.
                    if ((int)DataSingleton.defeatedKamiList[x] == defeatedKamiToTriggerStateChange[i])
                    {
                        shouldChangeState = true;
                        // This break leaves only the inner loop; the outer loop keeps scanning,
                        // which does not change the result.
                        break;
                    }
                }
            }

            for (int i = 0; i < defeatedKamiCountsToChangeState.Length; i++)
            {
                // Example: with counts {2, 5}, the state changes when exactly 2 or exactly 5 kami
                // are defeated, but not at 3.
                if (DataSingleton.defeatedKamiList.Count == defeatedKamiCountsToChangeState[i])
                {
                    shouldChangeState = true;
                    break;
                }
            }

            if (shouldChangeState)
            {
                if (objToChangeOverride != null)
                {
                    // The state is toggled rather than set, so two calls with the same data
                    // restore the original state.
                    objToChangeOverride.SetActive(!objToChangeOverride.activeSelf);
                }
                else
                {
                    gameObject.SetActive(!gameObject.activeSelf);
                }
            }
        }
    }
}
