/*
 * Damage hitbox for the purple decoy. While it overlaps damageable colliders, it deals the decoy's
 * damage tick once per target per activation and pushes targets horizontally away from this
 * object. Each accepted hit adds purple skill usage points. The hit list is cleared on every
 * enable, so a new activation can hit the same targets again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPurpleDecoyHitboxScript : MonoBehaviour
{
    [SerializeField] private PlayerPurpleDecoyScript playerPurpleDecoyScript;

    private Collider2D hitbox;
    private List<IDamageable> damagedReferenceList = new List<IDamageable>();

    private void Awake()
    {
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        damagedReferenceList.Clear();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableRef = collision.GetComponent<IDamageable>();
        if (damageableRef != null)
        {
            // Clearing HasTakenHit on targets not yet in the list stops a flag set by another
            // source from blocking this hitbox.
            if (CheckIfReferenceIsInList(damageableRef) == false)
                damageableRef.HasTakenHit = false;

            if (damageableRef.HasTakenHit == false)
            {
                int direction = 0;
                // Targets to the left or at the same x get -1; targets to the right get 1.
                if (transform.position.x >= collision.transform.position.x)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }

                damageableRef.TakeHit(playerPurpleDecoyScript.Player.playerData.playerDecoyData.decoyDamageTick, direction, HitEffectsScript.HitEffect.Decoy, hitbox);

                if (damageableRef.HasTakenHit == true)
                {
                    damagedReferenceList.Add(damageableRef);

                    playerPurpleDecoyScript.Player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.PURPLE, playerPurpleDecoyScript.Player.playerData.playerDecoyData.decoyUsagePointsHit);
                }
            }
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
