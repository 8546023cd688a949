/*
 * Slam impact hitbox. On enable it picks the strong or weak visual from the static strongImpact
 * flag and clears its hit list. While it overlaps damageable colliders, it deals slam damage once
 * per target per activation, records each target and adds brown skill usage points. ReturnToPool
 * adds it to the player's pool and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerImpactObjScript : MonoBehaviour
{
    [SerializeField] private GameObject weakEffect, strongEffect;

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Animator anim;

    public static bool strongImpact;

    private List<IDamageable> damagedReferenceList = new List<IDamageable>();

    private void OnEnable()
    {
        anim.SetBool("strong", strongImpact);

        damagedReferenceList.Clear();

        if (strongImpact)
        {
            strongEffect.SetActive(true);
        }
        else
        {
            weakEffect.SetActive(true);
        }
    }

    private void OnDisable()
    {
        strongEffect.SetActive(false);
        weakEffect.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableRef = collision.GetComponent<IDamageable>();
        if (damageableRef != null)
        {
            // A target not yet hit in this activation has HasTakenHit cleared, so a flag left set
            // elsewhere does not block the hit. Targets already in the list keep their flag as it
            // is.
            if (CheckIfReferenceIsInList(damageableRef) == false)
                damageableRef.HasTakenHit = false;

            if (damageableRef.HasTakenHit == false)
            {
                int direction = 0;
                // Direction is +1 when the target's point closest to the hitbox center lies left
                // of the target's center, which is roughly when the hitbox is on its left, and -1
                // otherwise.
                if (collision.ClosestPoint(hitbox.bounds.center).x < collision.bounds.center.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                damageableRef.TakeHit(GameMaster.playerStaticRef.playerData.playerSlamData.slamDamage, direction, HitEffectsScript.HitEffect.Slam, hitbox);

                // Only hits the target reports as taken are recorded and scored.
                if (damageableRef.HasTakenHit == true)
                {
                    damagedReferenceList.Add(damageableRef);

                    GameMaster.playerStaticRef.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.BROWN, GameMaster.playerStaticRef.playerData.playerSlamData.slamUsagePointsHit);
                }
            }
        }
    }

    public void ReturnToPool()
    {
        if (this.gameObject.activeSelf)
        {
            GameMaster.playerStaticRef.gameObjectPoolPlayer.Add(this.gameObject);
            this.gameObject.SetActive(false);
            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    private bool CheckIfReferenceIsInList(IDamageable reference)
    {
        for (int i = 0; i < damagedReferenceList.Count; i++)
        {
            if (damagedReferenceList[i] == reference)
            {
                return true;
            }
        }

        return false;
    }
}
