/*
 * Saves persistent data when the options menu closes, but only if the static pendingChangesToSave
 * flag was set while it was open.
 */
using UnityEngine;
using DG.Tweening;

public class OptionsMenuSaveHandler : MonoBehaviour
{
    public static bool pendingChangesToSave;

    private void OnEnable()
    {
        pendingChangesToSave = false;
    }

    private void OnDisable()
    {
        if (pendingChangesToSave)
        {
            GameMaster.gameMasterStaticRef.CallSavePersistentData();
        }
    }
}
