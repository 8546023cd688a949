/*
 * Pooled shield-hit animation whose parry or normal variant is chosen from the static Parry flag
 * when the object is enabled, so the flag must be set before activation. ReturnToPool adds the
 * object back to the player's pool list, resets its transform and deactivates it.
 */
using UnityEngine;

public class PlayerShieldHitEffectScript : MonoBehaviour
{
    [SerializeField] private Animator anim;

    private Player player;


    public static bool Parry
    {
        get;
        set;
    }

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void OnEnable()
    {
        if (Parry)
        {
            anim.SetBool("parry", true);
        }
        else
        {
            anim.SetBool("parry", false);
        }

        
    }

    public void ReturnToPool()
    {
        player.gameObjectPoolPlayer.Add(gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        gameObject.SetActive(false);
    }
}
