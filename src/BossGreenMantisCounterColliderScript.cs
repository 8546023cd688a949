/*
 * Starts the mantis counter when the current enemy target overlaps this trigger on the character
 * layer.
 */
using UnityEngine;

public class BossGreenMantisCounterColliderScript : MonoBehaviour
{
    [SerializeField] private BossGreenMantisScript greenMantis;
    [SerializeField] private Collider2D hitbox;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && collision.gameObject.CompareTag(GameMaster.CurrentTargetForEnemiesList[0].tag))
        {
            // A player rolling while moving does not trigger the counter, but any other matching
            // target does.
            if (!collision.gameObject.CompareTag("PlayerTag") || (collision.gameObject.CompareTag("PlayerTag") && (GameMaster.playerStaticRef.StateMachine.CurrentState != GameMaster.playerStaticRef.DodgeRollState || !PlayerDodgeRollState.playerIsMoving)))
            {
                greenMantis.StartCounter();
            }
        }
    }
}
