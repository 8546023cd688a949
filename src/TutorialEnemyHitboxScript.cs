/*
 * Trigger hitbox that sends any damageable overlapping it a zero-damage hit pushing away from the
 * hitbox, once until its HasTakenHit is set. If the parent enemy's player then reports damage, it
 * stops the player's horizontal motion, removes upward speed, shows the shield animation and marks
 * the enemy.
 */
using UnityEngine;

public class TutorialEnemyHitboxScript : MonoBehaviour
{
    private TutorialEnemyScript tutorialEnemy;

    private void Awake()
    {
        tutorialEnemy = GetComponentInParent<TutorialEnemyScript>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable idamageable = collision.GetComponent<IDamageable>();

        if (idamageable != null && !idamageable.HasTakenHit)
        {
            int attackXDirection;

            // Equal x counts as the target being on the left, giving -1.
            if (transform.position.x >= collision.transform.position.x)
            {
                attackXDirection = -1;
            }
            else
            {
                attackXDirection = 1;
            }

            int damageDealt = 0;

            idamageable.TakeHit(damageDealt, attackXDirection, HitEffectsScript.HitEffect.None, null);

            if (tutorialEnemy.Player.HasTakenDamage)
            {
                tutorialEnemy.Player.SetVelocityX(0f);

                // Clamping to -99 to 0 removes upward speed but keeps any fall.
                tutorialEnemy.Player.SetVelocityXAndY(0, Mathf.Clamp(tutorialEnemy.Player.rb.velocity.y, -99, 0));

                tutorialEnemy.Player.anim.SetBool("shield", true);

                tutorialEnemy.Player.anim.SetInteger("shieldModifier", 4);

                tutorialEnemy.PlayerWasHit = true;
            }
        }
    }
}
