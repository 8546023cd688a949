/*
 * Deals the hornet's contact damage to damageable objects on the character layer while they
 * overlap this trigger. The hit direction runs from the hornet toward the victim, and a player is
 * hit at most once each time this object is enabled.
 */
using UnityEngine;

public class BossGreenHornetHitboxScript : MonoBehaviour
{
    [SerializeField] private BossGreenHornet greenHornet;
    [SerializeField] private Collider2D hitbox;
    /// <summary>
    /// Reset on enable. Non-player objects take damage on every physics step while they overlap.
    /// </summary>
    private bool newAttack;

    private void OnEnable()
    {
        newAttack = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable hitObject = collision.GetComponent<IDamageable>();
        if (hitObject != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || newAttack)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // This code checks that the collider is touching the top of the player collider
                    var playerTopYPos = collision.bounds.center.y + collision.bounds.extents.y;
                    var closestPoint = collision.ClosestPoint(hitbox.bounds.center);
                    // A contact within 0.01 of the player's top edge counts as a hit from above.
                    if (closestPoint.y >= playerTopYPos - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int facingDirection;
                if (collision.transform.position.x > greenHornet.transform.position.x)
                {
                    facingDirection = 1;
                }
                else
                {
                    facingDirection = -1;
                }
                hitObject.TakeHit(greenHornet.BossGreen.bossGreenData.hornetDamage, facingDirection, HitEffectsScript.HitEffect.None, hitbox);
                if (collision.CompareTag("PlayerTag"))
                {
                    // The player is marked as hit only if the hit actually registered, so a
                    // blocked first contact can still hit later.
                    if (hitObject.HasTakenHit)
                    {
                        newAttack = false;
                    }
                }
            }
        }
    }
}
