/*
 * A pooled pillar hitbox. The static superSlamPillar picks its animation variant through an
 * Animator bool when it is enabled. While overlapping, it damages characters, hitting the player
 * once per pillar. No player hit lands once BossBrownAttack6 has flagged that the player already
 * took damage. During that attack, a damaging hit stuns and knocks back the player and sets the
 * shared flag so other pillars skip the player. ScreenShake and the two sound methods are public
 * hooks, and ReturnToPool hands the pillar back to the boss pool.
 */
using UnityEngine;

public class BossBrownSlamPillarScript : MonoBehaviour
{
    /// <summary>
    /// Read only in OnEnable, so it must be set before the pillar is activated.
    /// </summary>
    public static bool superSlamPillar;

    BossBrown bossBrown;

    [SerializeField] Collider2D hitbox;

    [SerializeField] Transform auxPosition;

    [SerializeField] Animator anim;

    /// <summary>
    /// Reset on each enable. It limits the player to one landed hit per pillar.
    /// </summary>
    bool alreadyHit;

    void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnEnable()
    {
        alreadyHit = false;

        anim.SetBool("superSlam", superSlamPillar);
    }

    public void ScreenShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.superSlamPillarShakeIntensity, bossBrown.bossBrownData.superSlamPillarShakeDuration, 1);
    }

    public void PillarWaveDustSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_PillarWave_Dust, transform.position);
    }

    public void PillarWaveSurgeSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_PillarWave_Surge, transform.position);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.CompareTag("PlayerTag") || ((!alreadyHit) && (!BossBrownAttack6.playerAlreadyTookDamageToSuperSlam))))
            {
                int attackDirection;

                // The direction comes from auxPosition and the target's collider centre. For
                // example, aux at 4 and a centre at 2 gives -1, so the push goes left.
                if (auxPosition.position.x > collision.bounds.center.x)
                {
                    attackDirection = -1;
                }
                else
                {
                    attackDirection = 1;
                }

                damageable.TakeHit(bossBrown.bossBrownData.superSlamPillarDamage, attackDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);

                if (collision.gameObject.CompareTag("PlayerTag") && damageable.HasTakenHit)
                {
                    alreadyHit = true;

                    // Stun and knockback apply only during BossBrownAttack6 and only when the
                    // player reports damage.
                    if (bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack6 && bossBrown.Player.HasTakenDamage)
                    {
                        bossBrown.NewAttackWithHitbox = false;

                        BossBrownAttack6.playerAlreadyTookDamageToSuperSlam = true;

                        bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.superSlamPushDuration);
                        bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.superSlamPushSpeed, Vector2.right, attackDirection, bossBrown.bossBrownData.superSlamPushDuration, null);
                    }
                }
            }
            else if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                // Ground and miniboss layer objects take pillar damage with direction 0.
                damageable.TakeHit(bossBrown.bossBrownData.superSlamPillarDamage, 0, HitEffectsScript.HitEffect.None, hitbox);
            }
        }
    }

    public void ReturnToPool()
    {
        // Added to the pool before the transform is reset and the pillar is deactivated.
        bossBrown.gameObjectPoolBossBrown.Add(gameObject);

        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));

        gameObject.SetActive(false);
    }
}
