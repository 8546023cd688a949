/*
 * Teleport explosion that damages targets two ways: through its own collider trigger, and through
 * particle trigger events against the enemy target list. OnEnable registers the target colliders
 * with the particle trigger module and clears alreadyHit. alreadyHit then limits the particle path
 * to one hit per enable. The object is destroyed, not pooled, when DestroyThis is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossJadeTeleportExplosionScript : MonoBehaviour
{
    private const int enemyLayer = 10;

    private BossCrimson bossCrimson;
    private bool alreadyHit;

    private ParticleSystem ps;
    private List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
    private List<ParticleSystem.Particle> stay = new List<ParticleSystem.Particle>();

    private void Awake()
    {
        bossCrimson = FindObjectOfType<BossCrimson>();
        ps = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        alreadyHit = false;
        for (int i = 0; i < GameMaster.CurrentTargetForEnemiesList.Count; i++)
        {
            // Adds each current target's parent to the trigger module, so the particle system
            // reports Enter and Inside events for those colliders.
            ps.trigger.AddCollider(GameMaster.CurrentTargetForEnemiesList[i].parent);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable obj = collision.GetComponent<IDamageable>();
        // The collider path skips targets whose HasTakenHit is already set and does not itself set
        // alreadyHit.
        if (!alreadyHit && collision.gameObject.layer == enemyLayer && obj != null && !obj.HasTakenHit)
        {
            if (collision.CompareTag("PlayerTag"))
            {
                if (collision.ClosestPoint(transform.position).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
            }
            // Knockback points away from the explosion: a target left of the transform gets -1.
            int dir = (transform.position.x > collision.bounds.center.x) ? -1 : 1;
            // Both damage paths use a fixed damage of 1.
            obj.TakeHit(1f, dir);
        }
    }

    public void DestroyThis()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    private void OnParticleTrigger()
    {
        if (!alreadyHit)
        {
            int numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);
            if (numEnter > 0)
            {
                foreach (ParticleSystem.Particle pr in enter)
                {
                    for (int i = 0; i < GameMaster.CurrentTargetForEnemiesList.Count; i++)
                    {
                        Collider2D col = GameMaster.CurrentTargetForEnemiesList[i].GetComponentInParent<Collider2D>();
                        if (Vector2.Distance(col.bounds.ClosestPoint(pr.position), pr.position) <= 0.72f)
                        {
                            IDamageable obj = col.gameObject.GetComponent<IDamageable>();

                            if (obj != null && col.gameObject.layer == enemyLayer)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // For each particle inside a trigger collider, the code looks for a target whose
            // collider bounds lie within 0.72 units of the particle. The first damageable one on
            // the enemy layer takes 1 damage toward +x, and alreadyHit then ends all particle
            // checks for this enable.
            int numStay = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Inside, stay);
            if (numStay > 0)
            {
                foreach (ParticleSystem.Particle pr in stay)
                {
                    if (alreadyHit)
                    {
                        break;
                    }
                    for (int i = 0; i < GameMaster.CurrentTargetForEnemiesList.Count; i++)
                    {
                        Collider2D col = GameMaster.CurrentTargetForEnemiesList[i].GetComponentInParent<Collider2D>();
                        if (Vector2.Distance(col.bounds.ClosestPoint(pr.position), pr.position) <= 0.72f)
                        {
                            IDamageable obj = col.gameObject.GetComponent<IDamageable>();

                            if (obj != null && col.gameObject.layer == enemyLayer)
                            {
                                int dir = 1;
                                obj.TakeHit(1f, dir);
                                alreadyHit = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
