/*
 * Makes the decoy jump when a collision or trigger touches its boss collider at or below the
 * bottom edge, within 0.01 units. For example, with center y 2 and extent 0.5, contact points at y
 * 1.51 or lower count.
 */
using UnityEngine;

public class PlayerPurpleDecoyBossColliderScript : MonoBehaviour
{
    [SerializeField] private PlayerPurpleDecoyScript playerPurpleDecoyScript;

    [SerializeField] private Collider2D playerBossCollider;

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.ClosestPoint(playerBossCollider.bounds.center).y <= playerBossCollider.bounds.center.y - playerBossCollider.bounds.extents.y + 0.01f)
        {
            playerPurpleDecoyScript.DecoyJump();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.ClosestPoint(playerBossCollider.bounds.center).y <= playerBossCollider.bounds.center.y - playerBossCollider.bounds.extents.y + 0.01f)
        {
            playerPurpleDecoyScript.DecoyJump();
        }
    }
}
