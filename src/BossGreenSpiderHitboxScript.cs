using UnityEngine;

/// <summary>
/// This script is only here because some newly instantiated objects have problems with spider's hitbox, and that crashes the game.
/// </summary>
public class BossGreenSpiderHitboxScript : MonoBehaviour
{
    [SerializeField] private BossGreenSpider greenSpider; // Will be changed in the hierarchy. it is only here for naming reasons
    [SerializeField] private Collider2D hitbox; // Is also changed in the hierarchy
    /// <summary>
    /// Runs every physics step while overlapping, so non-player targets take a hit each step; the
    /// player is hit once per spider attack because NewAttack gates it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableObject = collision.GetComponent<IDamageable>();
        if (damageableObject != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) // "Hittable" layermask
            {
                if (!collision.CompareTag("PlayerTag") || greenSpider.NewAttack)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // Compares the point of the player nearest the hitbox centre with a line
                        // just inside the player's top edge; reaching that line flags the hit as
                        // coming from above.
                        float colliderTopPoint = collision.ClosestPoint(hitbox.bounds.center).y;
                        float playerBottomY = collision.bounds.center.y + collision.bounds.extents.y - 0.01f;

                        if (colliderTopPoint >= playerBottomY)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }

                    int knockbackDirection;

                    // Uses the contact point rather than the target's pivot, so a wide collider is
                    // pushed away from the side actually touching the spider.
                    if (collision.ClosestPoint(hitbox.bounds.center).x > greenSpider.transform.position.x) // The spider's position is the center pivot point, so we just check on the X axis
                        knockbackDirection = 1;
                    else
                        knockbackDirection = -1;

                    damageableObject.TakeHit(greenSpider.BossGreen.bossGreenData.spiderDamage, knockbackDirection, HitEffectsScript.HitEffect.None, hitbox);

                    // NewAttack is cleared only if the hit landed, so a blocked or ignored hit
                    // lets the same attack try again on the next step.
                    if (collision.CompareTag("PlayerTag") && damageableObject.HasTakenHit)
                    {
                        greenSpider.NewAttack = false;
                    }
                }
            }
        }
    }
}
