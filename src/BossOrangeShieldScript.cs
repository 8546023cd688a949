/*
 * Acts as the orange boss's shield and takes hits for it through IDamageable. While the boss flag
 * ShieldIsActive is set, each hit plays a block sound, may spawn pooled hit effects, queues camera
 * shake or rumble by hit type, lowers health and starts a flash. Start gives the renderer its own
 * material and works out the maximum health from level and game mode. Update punishes the player
 * for dodging into the shield, turns an impact against an upward shield into a head stomp,
 * advances the flash curve and maps the health fraction to a three-step animator stage.
 * ActivateShield and DeactivateShield toggle the collider and that boss flag, which gates both
 * TakeHit and the touch logic.
 */
using UnityEngine;

public class BossOrangeShieldScript : MonoBehaviour, IDamageable
{
    private float shieldMaxHealth;

    [SerializeField] private BossOrange bossOrange;
    [SerializeField] public Collider2D colliderShield;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private Material shieldMaterial;
    public Animator shieldAnimator;
    [SerializeField] private Animator bossAnimator;
    private bool shieldIsBlinking, playerTagIsTouchingShield;
    private float shieldBlinkCurveTime;
    private PlayerPurpleDecoyScript playerDecoyCurrentReference;
    public float ShieldHealth { get; set; }
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public bool ShieldWasHitByCollapse { get; set; }


    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (bossOrange.ShieldIsActive)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.playerShieldBlock, transform.position);

            // An effect whose underlying value is 0 skips all visuals and feedback, but the health
            // change below still applies.
            if ((int)hitEffect != 0)
            {
                UnityEngine.Vector2 effectPosition;
                UnityEngine.Vector2 pos = colliderShield.ClosestPoint(attackerCollider.bounds.center);
                if (!ShieldWasHitByCollapse)
                {
                    // Moves the contact point 0.2 units against the boss's facing. For example,
                    // facing 1 shifts it 0.2 to the left.
                    effectPosition = new UnityEngine.Vector2(pos.x + -0.2f * bossOrange.FacingDirection, pos.y);
                }
                else
                {
                    // A collapse hit places the effect 0.5 below the position stored by attack 4.
                    // The flag is cleared at the end of every hit, so it applies to one hit only.
                    effectPosition = new UnityEngine.Vector2(bossOrange.BossOrangeAttack4.CollapseHitShieldPosition.x, bossOrange.BossOrangeAttack4.CollapseHitShieldPosition.y - 0.5f);
                }
                float angle = transform.rotation.eulerAngles.z - 5;
                bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.bossShieldHitParticles, effectPosition, UnityEngine.Quaternion.Euler(0, Mathf.Abs(bossOrange.transform.rotation.eulerAngles.y), angle));
                // Effect values 5 to 7 get only the particles, not the second hit effect. The same
                // range is left out of the spear shake below.
                if ((int)hitEffect < 5 || (int)hitEffect > 7)
                {
                    bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.bossShieldHitEffect, effectPosition, UnityEngine.Quaternion.Euler(0, Mathf.Abs(bossOrange.transform.rotation.eulerAngles.y) - 10, angle));
                }
                if (hitEffect == HitEffectsScript.HitEffect.Basic_Attack)
                {
                    bossOrange.gameMaster.QueueShakeCamera(bossOrange.Player.playerData.basicAttackShakeIntensity, bossOrange.Player.playerData.basicAttackShakeDuration, 0);
                    bossOrange.gameMaster.QueueGamepadRumbleLinear(bossOrange.Player.playerData.basicAttackHitRumbleIntensity.x, bossOrange.Player.playerData.basicAttackHitRumbleIntensity.y, 0, 0,
                                         bossOrange.Player.playerData.basicAttackHitRumbleDuration, 1);
                }
                else if (hitEffect == HitEffectsScript.HitEffect.Scythe)
                {
                    bossOrange.gameMaster.QueueShakeCamera(bossOrange.Player.playerData.playerScytheData.scytheShakeIntensity, bossOrange.Player.playerData.playerScytheData.scytheShakeDuration, 0);
                    bossOrange.gameMaster.QueueGamepadRumbleConstant(bossOrange.Player.playerData.playerScytheData.scytheHitRumbleIntensity.x, bossOrange.Player.playerData.playerScytheData.scytheHitRumbleIntensity.y,
                                         bossOrange.Player.playerData.playerScytheData.scytheHitRumbleDuration, 15);
                }
                else if (hitEffect == HitEffectsScript.HitEffect.Bow)
                {
                    bossOrange.gameMaster.QueueShakeCamera(bossOrange.Player.playerData.playerBowData.bowShakeIntensity, bossOrange.Player.playerData.playerBowData.bowShakeDuration, 0);
                }
                else if (hitEffect == HitEffectsScript.HitEffect.Decoy)
                {
                    bossOrange.gameMaster.QueueShakeCamera(bossOrange.Player.playerData.playerDecoyData.decoyAttackShakeIntensity, bossOrange.Player.playerData.playerDecoyData.decoyAttackShakeDuration, 0);
                }
                else if ((int)hitEffect < 5 || (int)hitEffect > 7)
                {
                    if (hitEffect == HitEffectsScript.HitEffect.Spear)
                    {
                        bossOrange.gameMaster.QueueShakeCamera(bossOrange.Player.playerData.playerSpearData.spearHitShakeIntensity, bossOrange.Player.playerData.playerSpearData.spearHitShakeDuration, 0);
                    }
                }
            }

            HasTakenHit = true;
            // Health is not clamped. Example: 10 left and a 25 hit leaves -15, which Update treats
            // as the lowest stage.
            ShieldHealth -= amount;
            // The flash restarts only if the shield survives the hit. A hit that brings health to
            // 0 or below leaves the blink state as it was.
            if (ShieldHealth > 0)
            {
                shieldIsBlinking = true;
                shieldBlinkCurveTime = 0;
            }
            ShieldWasHitByCollapse = false;
        }
    }

    private void Awake()
    {
        ShieldWasHitByCollapse = false;
    }

    private void Start()
    {
        // Copying the material lets the fade and color set here change this renderer only, not
        // others that share the asset.
        shieldMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = shieldMaterial;
        shieldMaterial.SetColor("_AddedColor", bossOrange.bossOrangeData.shieldHitFlashColor);
        // Fade 1 is the value the blink ends on, so the shield starts in its resting look.
        SetShieldMaterialFadeTo(1);
        float healthMultiplier = 1;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            // The multiplier array is indexed by the number of defeated kami, so it needs an entry
            // for every count that can occur.
            healthMultiplier = bossOrange.Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }
        // Example: base 100, increase 0.5, level 2, multiplier 1.5 gives (100 + 100 * 0.5 * 2) *
        // 1.5 = 300.
        shieldMaxHealth = (bossOrange.bossOrangeData.shieldBaseHealth + bossOrange.bossOrangeData.shieldBaseHealth * bossOrange.bossOrangeData.shieldHealthIncreaseByLevel * DataSingleton.BossFightLevel) * healthMultiplier;
        // Maximum health is only known after this, so a ResetShieldHealth call made before Start
        // sets health to 0.
        ResetShieldHealth();
    }

    private void Update()
    {
        if (bossOrange.ShieldIsActive)
        {
            if (playerTagIsTouchingShield)
            {
                // A dodge into the shield means the player is moving, faces the opposite way to
                // the boss, and is not already being pushed away. The player is then stunned and
                // pushed along the boss's facing direction.
                if (PlayerDodgeRollState.playerIsMoving && bossOrange.Player.FacingDirection != bossOrange.FacingDirection && !bossOrange.Player.IsBeingPushedFromBossCollider)
                {
                    AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangePlayerDodgeCancel, transform.position);
                    bossOrange.Player.StartPlayerStun(bossOrange.bossOrangeData.playerDodgeOnShieldStunDuration);
                    bossOrange.Player.StartVariableKnockback(bossOrange.bossOrangeData.playerDodgeOnShieldPushSpeed, Vector2.right, bossOrange.FacingDirection, bossOrange.bossOrangeData.playerDodgeOnShieldStunDuration, null);
                    // The effect spawns at the horizontal midpoint between the shield and the
                    // player, at the player's height.
                    Vector2 effectSpawnPoint = new Vector2((transform.position.x + bossOrange.Player.playerPositionVirtual.position.x) / 2, bossOrange.Player.playerPositionVirtual.position.y);
                    GameObject vfx = Instantiate(bossOrange.bossOrangeData.playerDodgeInterruptParticles, effectSpawnPoint, Quaternion.Euler(0, bossOrange.Player.transform.rotation.eulerAngles.y, 0));
                    if (vfx != null)
                    {
                        Destroy(vfx, 1.5f);
                    }
                }
                else
                {
                    // An impact state that is not already exiting, against a shield facing up, is
                    // swapped for the head stomp state.
                    if (bossOrange.ShieldIsFacingUp && bossOrange.Player.StateMachine.CurrentState == bossOrange.Player.ImpactState && !bossOrange.Player.StateMachine.CurrentState.ReturnIfExitingState())
                    {
                        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangePlayerDodgeCancel, transform.position);
                        bossOrange.Player.StateMachine.ChangeState(bossOrange.Player.HeadStompState);
                    }
                }
            }
            // The blink replays the curve from time 0 and ends only when the curve reaches 1. A
            // curve that never reaches 1 keeps blinking while the shield is active.
            if (shieldIsBlinking)
            {
                shieldBlinkCurveTime += Time.deltaTime;
                float value = bossOrange.bossOrangeData.hitFlashAnimationCurve.Evaluate(shieldBlinkCurveTime);
                if (value >= 1)
                {
                    value = 1;
                    shieldIsBlinking = false;
                }
                SetShieldMaterialFadeTo(value);
            }
        }
        // Runs even while the shield is inactive. A fraction above 0.67 gives stage 0, above 0.34
        // gives stage 1, and anything else gives stage 2. Example: health 150 of 300 is 0.5, so
        // stage 1.
        if (Mathf.InverseLerp(0, shieldMaxHealth, ShieldHealth) > 0.67f)
        {
            bossAnimator.SetInteger("shieldModifier", 0);
            shieldAnimator.SetInteger("shieldModifier", 0);
        }
        else
        {
            if (Mathf.InverseLerp(0, shieldMaxHealth, ShieldHealth) > 0.34f)
            {
                bossAnimator.SetInteger("shieldModifier", 1);
                shieldAnimator.SetInteger("shieldModifier", 1);
            }
            else
            {
                bossAnimator.SetInteger("shieldModifier", 2);
                shieldAnimator.SetInteger("shieldModifier", 2);
            }
        }
    }

    private void SetShieldMaterialFadeTo(float fadeAmount)
    {
        shieldMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public void DeactivateSpriteRenderer()
    {
        spriteRenderer.enabled = false;
    }
    public void ActivateSpriteRenderer()
    {
        spriteRenderer.enabled = true;
    }

    public void ActivateShield()
    {
        colliderShield.enabled = true;
        bossOrange.ShieldIsActive = true;
    }

    public void DeactivateShield()
    {
        colliderShield.enabled = false;
        bossOrange.ShieldIsActive = false;
        // The contact flag is cleared so a player still inside the trigger does not trigger the
        // dodge check on the next activation.
        playerTagIsTouchingShield = false;
    }

    public void ResetShieldHealth()
    {
        ShieldHealth = shieldMaxHealth;
    }

    /// <summary>
    /// An attack counts as blocked when the point on the boss collider nearest the attacker's
    /// center lies inside the shield collider.
    /// </summary>
    public bool CheckIfAttackWasBlocked(Collider2D attackerCollider)
    {
        if (bossOrange.ShieldIsActive && attackerCollider != null)
        {
            Vector2 closestPointFromBoss = bossOrange.BossCollider.ClosestPoint(attackerCollider.bounds.center);
            if (IsInside(colliderShield, closestPointFromBoss))
            {
                return true;
            }
        }
        return false;
    }

    public void SetShieldSpriteLayerToUI()
    {
        spriteRenderer.sortingLayerName = "UI";
    }

    bool IsInside(Collider2D c, Vector3 point)
    {
        // Collider2D.ClosestPoint returns the point itself when it lies inside. The point here
        // comes from a Vector2, so its z is 0, the same as the cast result, and exact equality
        // works.
        return (Vector3)c.ClosestPoint(point) == point;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player contact is tracked even while the shield is inactive. Update only acts on it once
        // the shield is active.
        if (collision.gameObject.CompareTag("PlayerTag"))
        {
            playerTagIsTouchingShield = true;
        }
        if (bossOrange.ShieldIsActive && collision.gameObject.CompareTag("PlayerDecoyTag"))
        {
            // The knockback direction comes from the shield's Y rotation: 0 degrees gives (1, 0)
            // and 180 degrees gives about (-1, 0).
            collision.GetComponent<PlayerPurpleDecoyScript>().StartPlayerDecoyKnockback(new UnityEngine.Vector2(Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad), Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad)), bossOrange.bossOrangeData.playerDecoyTouchShieldKnockbackSpeed);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerTag"))
        {
            playerTagIsTouchingShield = false;
        }
    }
}
