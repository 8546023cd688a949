/*
 * Handles hits on a monolith and acts only while it is intact. A hit from a collider on layer 18
 * during BossBrownAttack1 starts the rubble attack and sets the monolith's Y rotation to 180 when
 * the boss is to its right, otherwise 0. A hit from the miniboss layer breaks the monolith and
 * sets the boss's MonolithStartTime to 99 seconds before now. Hits from any other layer change
 * nothing.
 */
using UnityEngine;

public class BossBrownMonolithHurtboxScript : MonoBehaviour, IDamageable
{
    [SerializeField] private BossBrownMonolithScript monolithScript;
    [SerializeField] private HitEffectsScript hitEffectsScript;

    public bool HasTakenHit { get; set; }

    public bool CanTakeHit { get; set; }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!monolithScript.isBroken)
        {
            if (attackerCollider.gameObject.layer == 18 && monolithScript.bossBrown.BossBrownSM.CurrentState == monolithScript.bossBrown.BossBrownAttack1)
            {
                monolithScript.SetRubbleAttackTrigger();
                monolithScript.isBroken = true;

                if (monolithScript.bossBrown.transform.position.x > this.transform.position.x)
                {
                    monolithScript.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
                else
                {
                    monolithScript.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }

                // Returning here keeps a rubble-starting hit from also reaching the break branch
                // below.
                return;
            }

            if (attackerCollider.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                monolithScript.SetBreakTrigger();
                monolithScript.isBroken = true;

                monolithScript.bossBrown.MonolithStartTime = Time.time - 99f;
            }
        }
    }
}
