using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's attack hitbox, turned on by the attack animations. Each activation hits every
/// damageable it touches once, with the damage and hit effect the current attack state set.
/// </summary>
public class PlayerHitboxScript : MonoBehaviour
{
    private Player player;
    private Collider2D hitbox;
    private List<IDamageable> damagedReferenceList = new List<IDamageable>();

    private void Awake()
    {
        player = GetComponentInParent<Player>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        damagedReferenceList.Clear();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableRef = collision.GetComponent<IDamageable>();
        if (damageableRef != null && !collision.CompareTag("PlayerTag") && !damagedReferenceList.Contains(damageableRef))
        {
            damageableRef.HasTakenHit = false;
            damageableRef.TakeHit(player.PlayerCurrentDamage, player.FacingDirection, player.CurrentHitEffect, hitbox);

            if (damageableRef.HasTakenHit == true)
            {
                damagedReferenceList.Add(damageableRef);
            }
        }
    }
}
