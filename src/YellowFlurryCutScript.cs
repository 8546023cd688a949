/*
 * A sword flurry cut hitbox that plays its cut sound on enable and damages characters it overlaps.
 * A static flag shared by all cut instances limits the player to one landed hit, and the cut
 * returns itself to the boss pool when the fight ends.
 */
using DG.Tweening;
using UnityEngine;

public class YellowFlurryCutScript : MonoBehaviour
{
    #region Variables

    [SerializeField] Transform aux;

    BossYellow bossYellow;

    /// <summary>
    /// Shared by every cut, so one cut landing on the player blocks the others.
    /// </summary>
    public static bool flurryCutAlreadyHitPlayer;

    #endregion

    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>();
    }

    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSwordFlurry_Cut, transform.position);
    }

    private void Update()
    {
        // This runs every frame but returns the object only once, because ReturnToPool checks
        // activeSelf.
        if(!GameMaster.IsFightingBoss)
        {
            ReturnToPool();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        var damageableObj = collision.GetComponent<IDamageable>();
        if (damageableObj != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // Non-player characters are hit on every overlap; the player is skipped only after a
            // cut has already landed on them.
            if (!(collision.CompareTag("PlayerTag")) || !(flurryCutAlreadyHitPlayer))
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // Marks a downward hit when the closest point on the player's collider to aux
                    // is at its top edge, within 0.01 units.
                    if (collision.ClosestPoint(aux.position).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int hitDirection;
                // Direction comes from the target's side of aux; equal x counts as a hit to the
                // left.
                if (collision.transform.position.x > aux.position.x)
                {
                    hitDirection = 1;
                }
                else
                {
                    hitDirection = -1;
                }
                damageableObj.TakeHit(bossYellow.bossYellowData.swordDamage, hitDirection, HitEffectsScript.HitEffect.None, null);
                // The flag is set only when the player reports that the hit actually landed.
                if (collision.gameObject.CompareTag("PlayerTag") && damageableObj.HasTakenHit)
                {
                    flurryCutAlreadyHitPlayer = true;
                }
            }
        }
    }

    //pool
    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossYellow != null) 
        {
            bossYellow.gameObjectPoolBossYellow.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }
}
