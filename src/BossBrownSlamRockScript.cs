/*
 * The hitbox spawned when the jumping slam lands. While overlapping, it damages characters away
 * from its x position. The player is hit until one hit lands, tracked by the static
 * slamAlreadyHit, which the slam state resets on enter and exit.
 */
using UnityEngine;

public class BossBrownSlamRockScript : MonoBehaviour
{
    [SerializeField] Collider2D hitbox;

    BossBrown bossBrown;

    /// <summary>
    /// Static, so the limit is shared by every rock rather than held per object.
    /// </summary>
    public static bool slamAlreadyHit;

    void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.gameObject.CompareTag("PlayerTag") || !slamAlreadyHit))
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Set before TakeHit is called, on each player contact that passes the check.
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }

                int attackDirection;

                if (collision.transform.position.x > transform.position.x)
                {
                    attackDirection = 1;
                }
                else
                {
                    attackDirection = -1;
                }

                damageable.TakeHit(bossBrown.bossBrownData.slamDamage, attackDirection, HitEffectsScript.HitEffect.None, hitbox);

                if (collision.gameObject.CompareTag("PlayerTag") && damageable.HasTakenHit)
                {
                    // Set only when the hit registers, so a contact that did no damage is tried
                    // again on the next stay.
                    slamAlreadyHit = true;
                }
            }
        }
    }

    public void ReturnToPool()
    {
        // Runs only while active with a boss present, so a repeated call does not add the object
        // to the pool twice.
        if (gameObject.activeSelf && bossBrown != null)
        {
            bossBrown.gameObjectPoolBossBrown.Add(gameObject);

            gameObject.SetActive(false);

            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }
}
