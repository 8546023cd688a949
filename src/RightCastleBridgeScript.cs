/*
 * Each time the bridge is enabled, it sets only its local x position, based on whether the
 * "metFirstKamiEver" flag is saved. It keeps y and z unchanged.
 */
using UnityEngine;

public class RightCastleBridgeScript : MonoBehaviour
{
    [SerializeField] private float startingLocalPositionX = 0.1f;
    [SerializeField] private float nearPositionX = -0.5f;

    private void OnEnable()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFirstKamiEver"))
        {
            transform.localPosition = new Vector3(nearPositionX, transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(startingLocalPositionX, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
