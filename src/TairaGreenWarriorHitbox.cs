/*
 * Deals 1 damage to damageable colliders on the character layer while they overlap this hitbox.
 * The direction it passes is 1 when the object's right axis points toward positive x, and -1
 * otherwise. The player is hit at most once per enable, because canDamagePlayer resets only in
 * OnEnable.
 */
using UnityEngine;

public class TairaGreenWarriorHitbox : MonoBehaviour
{
    [SerializeField] Collider2D hitbox;

    bool canDamagePlayer;

    private void OnEnable()
    {
        canDamagePlayer = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable idamageable = collision.GetComponent<IDamageable>();
        if (idamageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (collision.CompareTag("PlayerTag") == false || canDamagePlayer == true) //so the player isn't hit by this more than once
            {
                int direction;
                if (transform.right.x > 0) { direction = 1; }
                else { direction = -1; }

                idamageable.TakeHit(1, direction, HitEffectsScript.HitEffect.None, hitbox);
                if (collision.CompareTag("PlayerTag") && idamageable.HasTakenHit)
                {
                    canDamagePlayer = false;
                }
            }
        }
    }

}
