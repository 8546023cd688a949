/*
 * Pooled shield-hit effect that turns on the parry or normal child according to the static parry
 * flag at enable time. After timeToDisable seconds it switches both children off and returns
 * itself to the player's pool.
 */
using UnityEngine;

public class PlayerShieldHitVfxScript : MonoBehaviour
{
    [SerializeField] private float timeToDisable = 0.7f;

    [SerializeField] private GameObject normalHitParentObj;
    [SerializeField] private GameObject parryHitParentObj;
    public static bool parry;

    private float startTime;

    private void OnEnable()
    {
        if (parry)
        {
            parryHitParentObj.SetActive(true);
        }
        else
        {
            normalHitParentObj.SetActive(true);
        }
        startTime = Time.time;
    }

    private void Update()
    {
        if (gameObject.activeSelf && Time.time >= startTime + timeToDisable)
        {
            ReturnToPlayerPool();
        }
    }

    private void ReturnToPlayerPool()
    {
        // If no player reference exists, the object stays active and Update retries the return
        // every frame.
        if (gameObject != null && GameMaster.playerStaticRef != null)
        {
            // Both children are cleared so the next enable shows only the one chosen by parry.
            parryHitParentObj.SetActive(false);
            normalHitParentObj.SetActive(false);

            GameMaster.playerStaticRef.gameObjectPoolPlayer.Add(gameObject);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            gameObject.SetActive(false);
        }
    }
}
