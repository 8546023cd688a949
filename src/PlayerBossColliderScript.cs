/*
 * Passes collisions and triggers from a collider under the player to the parent Player. Enter
 * events may store the other collider in GameMaster.CurrentOpposingCollider. Every enter, stay and
 * exit event whose other collider is on layer 19 and is not a trigger asks
 * Player.VerifyIfShouldHeadStomp to check for a head stomp.
 */
using UnityEngine;

public class PlayerBossColliderScript : MonoBehaviour
{
    private Player player;

    private void Awake()
    {
        player = GetComponentInParent<Player>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 19)
        {
            GameMaster.CurrentOpposingCollider = collision.collider;
        }

        CallHeadStompVerifyMethod(collision.collider);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        CallHeadStompVerifyMethod(collision.collider);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        CallHeadStompVerifyMethod(collision.collider);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger entries store the collider only while the player is not being pushed from the
        // boss collider, while collision entries above store it whenever the layer matches.
        if (collision.gameObject.layer == 19 && !player.IsBeingPushedFromBossCollider)
        {
            GameMaster.CurrentOpposingCollider = collision;
        }

        CallHeadStompVerifyMethod(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        CallHeadStompVerifyMethod(collision);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        CallHeadStompVerifyMethod(collision);
    }

    private void CallHeadStompVerifyMethod(Collider2D collision)
    {
        if (collision.gameObject.layer == 19 && !collision.isTrigger)
        {
            player.VerifyIfShouldHeadStomp(collision);
        }
    }
}
