using UnityEngine;

public class TairaBlueCut : MonoBehaviour
{
    [SerializeField]
    private Collider2D hitbox;

    private TairaBossScript tairaBoss;

    // Player can only be hit once in this attack
    private bool alreadyHit;

    // If this is true, then the cut goes from the right to the left
    private bool invertedCut;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        alreadyHit = false;
    }

    public void SetInvertedCutTrue()
    {
        invertedCut = true;
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.blueCutScreenShakeValues.x,
            tairaBoss.tairaData.blueCutScreenShakeValues.y, (int)VirtualCameraScript.CameraShakeType.TairaBlueCut);
    }

    public void SetInvertedCutFalse()
    {
        invertedCut = false;
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.blueCutScreenShakeValues.x,
            tairaBoss.tairaData.blueCutScreenShakeValues.y, (int)VirtualCameraScript.CameraShakeType.TairaBlueCut);
    }

    /// <summary>
    /// Stay hits every frame of overlap; only the player is limited to one hit, and only once the
    /// hit lands.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableEntity = collision.GetComponent<IDamageable>();

        if (damageableEntity != null)
        {
            // We only want to damage players once per cut
            if (!(collision.CompareTag("PlayerTag") && alreadyHit))
            {
                int direction;

                // If it is straight down, mark true for both directions
                if (transform.right.x == 0.0f)
                {
                    direction = (int)PlayerDamageObject.AttackDirection.bothSides;

                    if (collision.CompareTag("PlayerTag"))
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                // If it is to the direction it is facing, hit player on that side, or the inverse if its an inverted cut
                else if ((transform.right.x > 0.0f && !invertedCut) || (transform.right.x < 0.0f && invertedCut))
                {
                    direction = (int)PlayerDamageObject.AttackDirection.hitFromLeft;
                }
                else
                {
                    direction = (int)PlayerDamageObject.AttackDirection.hitFromRight;
                }

                damageableEntity.TakeHit(1, direction, HitEffectsScript.HitEffect.None, hitbox);

                if (damageableEntity.HasTakenHit && collision.CompareTag("PlayerTag"))
                {
                    alreadyHit = true;
                }
            }
        }
    }

    public void ReturnToPool()
    {
        // The pooled object is the parent, not this child hitbox.
        tairaBoss.ReturnToPool(transform.parent.gameObject);
    }
}
