/*
 * Shows or hides one conjured target according to its own "@"-separated entry in
 * "oldPriestTargetsList", where "1" means standing. A bow hit flips that entry, saves the game,
 * and plays the break effects.
 */
using System;
using UnityEngine;

public class OldPriestTarget : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Position of this target's entry in the split list; it must lie within the list's length, or
    /// the indexing in OnEnable throws.
    /// </summary>
    [SerializeField] private int thisTargetIndex;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private GameObject targetSpriteObj;
    [SerializeField] private GameObject breakParticles;
    [SerializeField] private FMODUnity.EventReference soundBreak;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private void OnEnable()
    {
        breakParticles.SetActive(false);

        // With no list, for example before the priestess conjures, the target stays hidden and
        // cannot be hit.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("oldPriestTargetsList"))
        {
            string[] stringArray = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"].Split(char.Parse("@"));

            // Any value other than "1" hides the target.
            if (stringArray[thisTargetIndex] != "1")
            {
                targetSpriteObj.SetActive(false);
                hurtbox.enabled = false;
            }
            else
            {
                targetSpriteObj.SetActive(true);
                hurtbox.enabled = true;
            }
        }
        else
        {
            targetSpriteObj.SetActive(false);
            hurtbox.enabled = false;
        }
    }


    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {

        // Hit effects play for every hit type, but only a bow breaks the target.
        hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

        if (hitEffect == HitEffectsScript.HitEffect.Bow)
        {
            AudioSingletonScript.Instance.PlayOneShot(soundBreak, transform.position);
            // The hurtbox is disabled right after the toggle, so one break flips the entry once.
            // For example, "1@1@1@1@1@1" with index 2 becomes "1@1@0@1@1@1".
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"] = ToggleState(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"], thisTargetIndex);
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            targetSpriteObj.SetActive(false);
            hurtbox.enabled = false;
            breakParticles.SetActive(true);
            KamiDialogueManagerScript.instance.SpecificCommentary("CYAN_UNIQUE_TARGET");

        }

        // Set for any hit, bow or not.
        HasTakenHit = true;
    }

    static string ToggleState(string input, int index)
    {
        string[] parts = input.Split('@');
        // An index out of range leaves every part unchanged, so the rejoined string equals the
        // input.
        if (index >= 0 && index < parts.Length)
        {
            parts[index] = parts[index] == "1" ? "0" : "1";
        }
        return string.Join("@", parts);
    }
}
