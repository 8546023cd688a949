using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boss hand spawned from the dummy's pool; the static modifier chosen before enabling sets the
/// attack, 0 grab, 1 horizontal swipe, 2 vertical slam.
/// </summary>
public class DummyHandScript : MonoBehaviour, IDamageable
{
    [SerializeField] private string grabLayerName = "Enemy And Platforms";
    [SerializeField] private string attackLayerName = "Player";
    [SerializeField] private FMODUnity.EventReference grabSound;
    [SerializeField] private FMODUnity.EventReference attackVerticalSound;
    [SerializeField] private FMODUnity.EventReference attackHorizontalSound;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D handCollider;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private DummyScript dummyScript;

    public static int handStaticModifier;

    private int localModifier;

    private Tween currentTween;

    private bool canDealDamage;
    private bool alreadyHitPlayer;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private bool grabbedPlayer;

    private FMOD.Studio.EventInstance soundInstance;

    private void Awake()
    {
        dummyScript = FindObjectOfType<DummyScript>();
    }

    private void Start()
    {
        spriteRenderer.material = dummyScript.RealBodyMaterial;
    }

    private void OnEnable()
    {
        grabbedPlayer = false;
        alreadyHitPlayer = false;

        // The static value is copied at enable, so later changes for other hands do not affect
        // this one.
        localModifier = handStaticModifier;
        anim.SetInteger("state", localModifier);

        // Play appropriate sound based on attack type
        if (localModifier == 0)
        {
            spriteRenderer.sortingLayerName = grabLayerName;
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(grabSound);
        }
        else
        {
            spriteRenderer.sortingLayerName = attackLayerName;

            if (localModifier == 1)
            {
                soundInstance = AudioSingletonScript.Instance.CreateEventInstance(attackHorizontalSound);
            }
            else
            {
                soundInstance = AudioSingletonScript.Instance.CreateEventInstance(attackVerticalSound);
            }
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject);
        soundInstance.start();
    }

    private void Update()
    {
        if (gameObject.activeSelf == true)
        {
            if (grabbedPlayer == true)
            {
                // Move the player to be in the same position as hand
                GameMaster.playerStaticRef.transform.position = transform.position;

                // If buffer is active, go back to regular state and stop grabbing
                if (GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive == true)
                {
                    // Borrowed time frees the player; resetting the dummy's attack time delays its
                    // next attack.
                    GameMaster.GameplayInputsAreActive = true;
                    dummyScript.lastAttackTime = Time.time;
                    // ReturnToPool disables this object, so grabbedPlayer is reset by OnEnable on
                    // reuse.
                    ReturnToPool();
                }
                else if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= 0)
                {
                    ReturnToPool();
                }
            }
        }
    }

    public void StartDash()
    {
        KillCurrentTweenIfNotNull();

        // Check the attack type
        if (localModifier == 1)
        {
            // Horizontal dash follows the dummy's attack direction; the vertical one always goes
            // down.
            transform.DOMoveX(transform.position.x + dummyScript.horizontalAtkDashDistance * dummyScript.attackDirection, dummyScript.horizontalAtkDashDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                currentTween = null;
            });
        }
        else if (localModifier == 2)
        {
            transform.DOMoveY(transform.position.y - dummyScript.verticalAtkDashDistance, dummyScript.verticalAtkDashDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                currentTween = null;
            });
        }
    }

    public void SetCanDamageTrue()
    {
        canDealDamage = true;
    }

    public void SetCanDamageFalse()
    {
        canDealDamage = false;
    }

    public void GrabCheck()
    {
        // Shake screen when the hand reaches target
        CallAttackScreenShake();

        // If player is close enough, grab him
        if (Vector2.Distance(transform.position, GameMaster.playerStaticRef.transform.position) <= dummyScript.grabMaxDistanceToSucceed)
        {
            grabbedPlayer = true;

            // Freeze the player
            GameMaster.GameplayInputsAreActive = false;
            GameMaster.playerStaticRef.HidePlayer();
            dummyScript.PlayerGrabbed();

            // Change anim to hand wrapped around player
            anim.SetInteger("state", -2);

            // Make sure the player is facing left
            if (GameMaster.playerStaticRef.FacingDirection == -1)
            {
                GameMaster.playerStaticRef.Flip();
            }

            // Move the hand to basically wherever the player was and then close the attack
            KillCurrentTweenIfNotNull();
            // The final offsets are relative to the dummy's position, not the hand's.
            currentTween = transform.DOMove(new Vector2(dummyScript.transform.position.x + dummyScript.grabFinalOffsets.x, dummyScript.transform.position.y + dummyScript.grabFinalOffsets.y), dummyScript.grabMoveDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                currentTween = null;

                // Start the closing ground attack
                dummyScript.VerticalAttack(false);
            });
        }
        else
        {
            anim.SetInteger("state", -1);
        }
    }

    public void CallAttackScreenShake()
    {
        dummyScript.AttackShakeScreen();
    }

    public void ReturnToPool()
    {
        if (gameObject.activeSelf == true)
        {
            // Stop sound if it hasn't finished
            soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            // Stop any running movement so its callback does not fire after pooling
            KillCurrentTweenIfNotNull();

            // Free hand from dummy
            transform.parent = null;

            // Return this attack to the pool in the dummy manager
            dummyScript.objectPool.Add(gameObject);

            // Set the attack as inactive
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // The hand takes hits only in the monster state; otherwise hits do nothing and HasTakenHit
        // stays false.
        if (dummyScript.currentState == DummyScript.DummyState.monster)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, handCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            dummyScript.RealDummyTookDamage(amount);
            HasTakenHit = true;
        }
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (canDealDamage == true)
        {
            IDamageable damageable = collision.GetComponent<IDamageable>();

            // If currently targetting a damageable enemy layer
            if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (collision.gameObject.CompareTag("PlayerTag") == false || alreadyHitPlayer == false)
                {
                    // If closing attack
                    if (localModifier == 2)
                    {
                        // The slam always hits downward, direction 2.
                        GameMaster.EnemyDownwardsHitOnPlayer = true;

                        // Deal damage
                        damageable.TakeHit(dummyScript.dummyAttackDamage, 2, HitEffectsScript.HitEffect.None, null);
                    }
                    else
                    {
                        int attackDirection;

                        // Damage can only be dealt horizontally
                        // Check the direction of attack
                        if (transform.right.x >= 0)
                        {
                            attackDirection = 1;
                        }
                        else
                        {
                            attackDirection = -1;
                        }

                        // Deal damage
                        damageable.TakeHit(dummyScript.dummyAttackDamage, attackDirection, HitEffectsScript.HitEffect.None, null);
                    }

                    // Stop the hitbox from being used to deal even more damage

                    // If actually hit the player
                    if (collision.gameObject.CompareTag("PlayerTag") == true
                        && damageable.HasTakenHit == true)
                    {
                        alreadyHitPlayer = true;

                        // Force show of the player's main sprite in case it is disabled
                        if (GameMaster.playerStaticRef.playerSpriteRenderer.enabled == false)
                        {
                            // A grab may have hidden the player, so the sprite is shown again on a
                            // hit.
                            GameMaster.playerStaticRef.ShowPlayer();
                        }
                    }
                }
            }
        }
    }
}
