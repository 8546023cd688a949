/*
 * A damageable object that reacts to hits only with effects. TakeHit spawns hit effects with the
 * NoEffectTarget type, sets HasTakenHit and plays an optional specific sound, without using the
 * amount or direction.
 */
using FMODUnity;
using UnityEngine;

[RequireComponent(typeof(HitEffectsScript))]
public class NeutralHurtableObjScript : MonoBehaviour, IDamageable
{
    public bool HasTakenHit { get; set; }

    public bool CanTakeHit { get; set; }

    [SerializeField] private EventReference specificHitSound;

    private Collider2D hurtbox;
    private HitEffectsScript hitEffects;

    private void Awake()
    {
        hurtbox = GetComponent<Collider2D>();
        // HitEffectsScript is guaranteed by the RequireComponent attribute on this class.
        hitEffects = GetComponent<HitEffectsScript>();
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
        HasTakenHit = true;

        // Only a sound assigned in the inspector is played; an empty reference plays nothing
        // extra.
        if (!specificHitSound.IsNull)
        {
            AudioSingletonScript.Instance.PlayOneShot(specificHitSound, transform.position);
        }
    }
}
