/*
 * Acts as the hitbox of the running NPC: it receives hits for it and, while the NPC holds speed
 * stacks, damages characters and minibosses it overlaps. Hits taken are forwarded to
 * IsogashiScript.TookHit, and a hit that lands on the player clears the NPC's stacks.
 */
using UnityEngine;

public class IsogashiHitboxScript : MonoBehaviour, IDamageable
{
    [SerializeField] HitEffectsScript hitEffectsScript;
    [SerializeField] Collider2D hitbox;
    [SerializeField] IsogashiScript isogashiScript;

    public bool HasTakenHit { get; set; }

    public bool CanTakeHit { get; set; }
    
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
        HasTakenHit = true;
        // Retaliate hit effects still show their effects and set HasTakenHit, but they add no
        // stack.
        if (hitEffect != HitEffectsScript.HitEffect.Retaliate_1 && hitEffect != HitEffectsScript.HitEffect.Retaliate_2 && hitEffect != HitEffectsScript.HitEffect.Retaliate_3)
        {
            isogashiScript.TookHit();
        }
    }

    void OnEnable()
    {

    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Contact hurts only while at least one stack is active.
        if (isogashiScript.CurrentStacks > 0)
        {
            IDamageable target = collision.GetComponent<IDamageable>();
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && target != null)
            {
                // Non-player characters are hit on every stay frame; the player is hit once per
                // pass, gated by AlreadyHit, which the NPC clears when it turns at a run boundary.
                if (!collision.CompareTag("PlayerTag") || !isogashiScript.AlreadyHit)
                {
                    target.TakeHit(1f, isogashiScript.FacingDirection, HitEffectsScript.HitEffect.None, hitbox);
                    // Only a hit the player actually registered ends the charge: stacks drop to
                    // zero and the fade timer restarts.
                    if (target.HasTakenHit && collision.CompareTag("PlayerTag"))
                    {
                        isogashiScript.AlreadyHit = true;
                        isogashiScript.ResetStacks();
                        isogashiScript.LastStackTime = Time.time;
                    }
                }
            }
            if (collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                target.TakeHit(1f, isogashiScript.FacingDirection, HitEffectsScript.HitEffect.None, hitbox);
            }
        }
    }
}
