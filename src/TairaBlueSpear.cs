/*
 * Runs one pooled spear attack for the Taira boss. On enable it shows the anticipation object and
 * sets the player's global push speed based on distance. After a delay it enables the attack
 * object, rises to a set height and then returns its parent to the pool. Player damage is blocked
 * outside the rise, and all timings, heights and speeds come from tairaBoss.tairaData.
 */
using UnityEngine;
using DG.Tweening;

public class TairaBlueSpear : MonoBehaviour
{
    [SerializeField]
    private Collider2D hitbox;

    // Anticipation and attack hazzard areas
    [SerializeField]
    private GameObject antecipationObj;

    [SerializeField]
    private GameObject attackObj;

    private TairaBossScript tairaBoss;

    private bool alreadyHit;

    private Tween currentTween;

    private bool succing;

    // Used to add acceleration towards player when pulling
    private float startTime;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        antecipationObj.SetActive(true);
        attackObj.SetActive(false);

        // Blocks player damage during anticipation, while other damageables can still be hit.
        alreadyHit = true;
        PlayerPurpleDecoyScript.decoyShouldRespectGlobalPush = false;

        succing = true;

        startTime = Time.time;
        
        transform.localPosition = Vector2.zero;

        // Attack is invoked by name after the delay; the local position was reset just above, so
        // each use starts at its parent.
        Invoke("Attack", tairaBoss.tairaData.blueSpearDelayForAttack);
    }

    private void Attack()
    {
        alreadyHit = false;
        PlayerPurpleDecoyScript.decoyShouldRespectGlobalPush = true;
        succing = false;

        attackObj.SetActive(true);

        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.blueSpearScreenShakeValues.x,
            tairaBoss.tairaData.blueSpearScreenShakeValues.y, (int)VirtualCameraScript.CameraShakeType.TairaBlueSpear);

        // Rises linearly to the absolute y stored in .x over .y seconds. On completion player hits
        // are blocked again, and ReturnToPool is invoked after blueSpearDelayToLower.
        currentTween = transform.DOMoveY(tairaBoss.tairaData.blueSpearSecondRiseHeightAndDuration.x,
            tairaBoss.tairaData.blueSpearSecondRiseHeightAndDuration.y).SetEase(Ease.Linear).OnComplete(() =>
            {
                alreadyHit = true;
                currentTween = null;

                Invoke("ReturnToPool", tairaBoss.tairaData.blueSpearDelayToLower);
            }
        );
    }

    private void Update()
    {
        // The pull runs only during anticipation and while the player is at least the minimum
        // distance away horizontally; otherwise the push is set to zero every frame.
        if (succing && Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - transform.position.x) >= tairaBoss.tairaData.blueSpearMinAndMaxSuccDistance.x)
        {
            int direction;

            // Find which direction the player is to the stone
            if (GameMaster.playerStaticRef.transform.position.x > transform.position.x)
            {
                // A player to the right gives -1 and a player to the left gives 1, so the push
                // sign is opposite to the player's side of the spear.
                direction = -1;
            }
            else
            {
                direction = 1;
            }

            // If the player is in their decoy, have their global push speed decrease due to Taira's attack
            if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.DodgeRollState &&
                PlayerDodgeRollState.playerIsMoving)
            {
                // Speed rises from the minimum to the maximum speed as the distance goes from the
                // minimum to the maximum distance, clamped, so a point halfway gives the mean of
                // the two speeds. It is then scaled by the start curve at the time since enable,
                // and here also by the not-grounded modifier.
                GameMaster.playerStaticRef.CurrentGlobalPushSpeed = Mathf.Lerp(tairaBoss.tairaData.blueSpearMinAndMaxSuccSpeed.x,
                    tairaBoss.tairaData.blueSpearMinAndMaxSuccSpeed.y,
                    Mathf.InverseLerp(tairaBoss.tairaData.blueSpearMinAndMaxSuccDistance.x,
                        tairaBoss.tairaData.blueSpearMinAndMaxSuccDistance.y,
                        Mathf.Abs(transform.position.x - GameMaster.playerStaticRef.transform.position.x)))
                        * direction * tairaBoss.tairaData.blueSpearSuccStartCurve.Evaluate(Time.time - startTime) * tairaBoss.tairaData.blueSpearSuccPlayerNotGroundedModifier;

            }
            // The player can fix their position to keep up with Taira's attack by entering decoy state and moving with the same values as the succ
            else
            {
                GameMaster.playerStaticRef.CurrentGlobalPushSpeed = Mathf.Lerp(tairaBoss.tairaData.blueSpearMinAndMaxSuccSpeed.x,
                    tairaBoss.tairaData.blueSpearMinAndMaxSuccSpeed.y,
                    Mathf.InverseLerp(tairaBoss.tairaData.blueSpearMinAndMaxSuccDistance.x,
                        tairaBoss.tairaData.blueSpearMinAndMaxSuccDistance.y,
                        Mathf.Abs(transform.position.x - GameMaster.playerStaticRef.transform.position.x)))
                        * direction * tairaBoss.tairaData.blueSpearSuccStartCurve.Evaluate(Time.time - startTime);
            }
        } else
        {
            GameMaster.playerStaticRef.CurrentGlobalPushSpeed = 0;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableEntity = collision.GetComponent<IDamageable>();

        if (damageableEntity != null)
        {
            // Other damageables are hit on every frame they stay inside; the player is hit only
            // while alreadyHit is false, and HasTakenHit then stops further hits.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                // The direction will always be bothSides, as Taira gets in front and behind the player at all times
                // Damaged amount is two, as it is a one shot
                damageableEntity.TakeHit(2, (int)PlayerDamageObject.AttackDirection.bothSides, HitEffectsScript.HitEffect.None, hitbox);

                if (damageableEntity.HasTakenHit && collision.CompareTag("PlayerTag"))
                {
                    alreadyHit = true;
                }
            }
        }
    }

    public void ReturnToPool()
    {
        // Resets the spear's position before handing its parent back to the pool.
        transform.position = Vector2.zero;
        tairaBoss.ReturnToPool(transform.parent.gameObject);
    }
}
