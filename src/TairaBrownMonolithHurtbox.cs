/*
 * Receives hits on the monolith and breaks it only while it is unbroken and only when the
 * attacking collider is on the miniboss layer. Other hits do nothing. The boss's attacking hand
 * decides between a double and a single rubble attack, and the monolith is then marked broken so
 * later hits are ignored.
 */
using UnityEngine;
using DG.Tweening;

public class TairaBrownMonolithHurtbox : MonoBehaviour, IDamageable
{
    [SerializeField] private TairaBrownMonolith monolithScript;
    [SerializeField] private HitEffectsScript hitEffectsScript;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if(!monolithScript.isBroken)
        {
            if(attackerCollider.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                // Break with cannonball
                if (monolithScript.tairaBoss.handArray[monolithScript.tairaBoss.attackingHandIndex].currentState == TairaHandScript.TairaHandState.smash &&
                    Mathf.Abs(monolithScript.tairaBoss.handArray[monolithScript.tairaBoss.attackingHandIndex].auxPosition.position.x - this.transform.position.x) <= 1.5f)
                {
                    // Double rubble when the attacking hand is smashing within 1.5 units
                    // horizontally, e.g. hand x = 4.2 and monolith x = 3 gives 1.2.
                    monolithScript.SetDoubleRubbleAttackTrigger();
                }
                else
                {
                    int rubbleFlip;

                    // Single rubble faces away from the hand: a hand to the right or at the same x
                    // gives a 180 degree Y flip, a hand to the left gives none. The rotation is
                    // set before the trigger so the attack plays in that orientation.
                    if (monolithScript.tairaBoss.handArray[monolithScript.tairaBoss.attackingHandIndex].auxPosition.position.x >= this.transform.position.x)
                    {
                        rubbleFlip = 180;
                    }
                    else
                    {
                        rubbleFlip = 0;
                    }
                    monolithScript.transform.rotation = Quaternion.Euler(0, rubbleFlip, 0);
                    monolithScript.SetRubbleAttackTrigger();
                }
                // Set after either trigger, so the hitbox switches to broken-monolith damage and
                // further hits on this hurtbox are skipped.
                monolithScript.isBroken = true;
            }
        }
    }
}
