/*
 * Passes hits on the revealed monster body on to DummyScript, but only while it is in the monster
 * stage; there they play hit effects and reduce its health. Start takes the dummy's
 * RealBodyMaterial, so the real-body blink that DummyScript drives also shows on this sprite.
 */
using UnityEngine;



public class DummyShadowScript : MonoBehaviour, IDamageable
{

    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] DummyScript dummyScript;
    [SerializeField] HitEffectsScript hitEffects;
    [SerializeField] Collider2D hurtbox;


    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }


    private void Start()
    {
        spriteRenderer.material = dummyScript.RealBodyMaterial;
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (dummyScript.currentState == DummyScript.DummyState.monster)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            dummyScript.RealDummyTookDamage(amount);
            HasTakenHit = true;
        }
    }


}
