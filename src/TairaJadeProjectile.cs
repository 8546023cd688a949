/*
 * Moves a pooled jade projectile along its own right axis at a speed read from the boss data
 * curve. Characters it overlaps are hit, and ground contact plays the impact sound, spawns the
 * water effect and gives the object back to the boss in the same call. Each activation resets its
 * flags and timer and plays the attack sound at its position.
 */
using UnityEngine;

public class TairaJadeProjectile : MonoBehaviour
{
    [SerializeField] Collider2D thisCollider;
    [SerializeField] Rigidbody2D rb;

    private TairaBossScript tairaBoss;
    private bool alreadyHit = false;
    private bool isExploding;
    private float curveTime;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();

    }

    private void OnEnable()
    {
        alreadyHit = false;
        isExploding = false;
        curveTime = 0f;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_projectile_attack, transform.position);
    }

    private void FixedUpdate()
    {
        // Time.deltaTime in FixedUpdate is the fixed step, so curveTime counts seconds since
        // activation; a curve value of 8 with the object rotated 90 degrees gives velocity (0, 8).
        curveTime += Time.deltaTime;

        rb.velocity = tairaBoss.tairaData.jadeProjectileSpeedCurve.Evaluate(curveTime) * transform.right;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable _hittableObject = collision.GetComponent<IDamageable>();

        // The player is hit only until one hit lands this activation; other damageables on the
        // character layer on every stay frame.
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && _hittableObject != null && (!collision.CompareTag("PlayerTag") || !alreadyHit))
        {
            GameMaster.EnemyDownwardsHitOnPlayer = true;

            int dirToHit;

            //Bounce direction is opposite to obj - for ex: obj is on the right side of colliders center
            if (thisCollider.bounds.center.x > collision.bounds.center.x)
            {
                dirToHit = -1;
            }
            //bounce to the right
            else
            {
                dirToHit = 1;
            }

            _hittableObject.TakeHit(1, dirToHit, HitEffectsScript.HitEffect.None);

            if (_hittableObject.HasTakenHit && collision.CompareTag("PlayerTag"))
            {
                alreadyHit = true;
            }
        } 
        
        else if (!isExploding && collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            Explode();
        }
    }

    private void Explode()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_projectile_impact, transform.position);

        // The effect is placed at this x but at height 0, whatever height the projectile met the
        // ground at.
        tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.jadeProjectileWaterEffectsObj, new Vector2(transform.position.x, 0), Quaternion.Euler(0, 0, 0));
        ReturnToPool();
    }

    public void ReturnToPool()
    {
        if (gameObject != null && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
