using DG.Tweening;
using UnityEngine;

public class CyanDoveRisingScript : MonoBehaviour   // Script for a prefab attached to the boss trap 'dove rising' in its inner slider-rising object
{                                                   // (just to separate the lava damage)
    private BossCyan bossCyan;
    private bool newAttack;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        newAttack = true; // For damage logic on each try to hit target
    }

    private void Update()
    {
        // Only the flag is cleared here; the object itself stays active when the fight ends.
        if(GameMaster.IsFightingBoss == false) // Updating TrapRisingCanDealDamage bool in the boss because the prefab stays active always
        {
            bossCyan.TrapRisingCanDealDamage = false;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable target = collision.GetComponent<IDamageable>(); // Checks only if it's a damageable object (to exclude any other object that may enter these trigger)

        if (target != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) // Hitting an enemy and object is damageable
        {
            // The player is hit only when the boss's TrapRisingCanDealDamage flag is on, and once
            // per enable; other targets are hit every step.
            if (collision.gameObject.CompareTag("PlayerTag") == false || (newAttack == true && bossCyan.TrapRisingCanDealDamage == true))
            {
                // Damage comes from the basic projectile value, not a value of its own.
                int hitDamage = bossCyan.bossCyanData.bossCyanBasicProjectileDamage;        
                target.TakeHit(hitDamage, 3, HitEffectsScript.HitEffect.None);

                if (collision.gameObject.CompareTag("PlayerTag") && target.HasTakenHit == true) // Mark logic if it hit player
                {
                    newAttack = false;
                    if (bossCyan.Player.HasTakenDamage == true && bossCyan.CurrentMark != null)
                    {
                        bossCyan.CurrentMark.ExplodeMark();
                    }
                }
            }
        }
    }

    private void ReturnToPool()
    {
        // Checks for the parent (which is the full VFX of this trap) 

        if (transform.parent.gameObject.activeSelf && bossCyan != null) // To avoid returning more than one instance and avoid an error when going to the title screen
        {
            // The pooled object is the parent, not this child.
            bossCyan.gameObjectPoolBossCyan.Add(transform.parent.gameObject);
            transform.parent.gameObject.SetActive(false);
            transform.parent.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }
}
