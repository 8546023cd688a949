/*
 * Damages characters inside a pooled jade pillar: each activation clears the player hit flag and
 * plays the pillar sound at its position, OnTriggerStay2D calls TakeHit with 1 and the guard-break
 * effect, and the animation calls ReturnToPool to give the object back to the boss.
 */
using UnityEngine;

public class TairaJadePillar : MonoBehaviour
{
    [SerializeField] Collider2D thisCollider;

    private TairaBossScript tairaBoss;
    private bool alreadyHit = false;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();

    }

    private void OnEnable()
    {
        alreadyHit = false;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_pillar, transform.position);
    }

    //Called by Animation
    public void ReturnToPool()
    {
        if (gameObject != null && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable _hittableObject = collision.GetComponent<IDamageable>();

        // Other damageables on the character layer are hit on every stay frame; the player only
        // until one hit lands this activation.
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

            _hittableObject.TakeHit(1, dirToHit, HitEffectsScript.HitEffect.GuardBreakOnPlayer);

            if (_hittableObject.HasTakenHit && collision.CompareTag("PlayerTag"))
            {
                alreadyHit = true;
            }
        } 
    }
}
