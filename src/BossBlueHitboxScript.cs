using UnityEngine;

/// <summary>
/// Boss hitbox: breaks blue armor, applies normal damage or the special spin and wind knockbacks,
/// and tracks dodges for the phantom cut mark.
/// </summary>
public class BossBlueHitboxScript : MonoBehaviour {
    private BossBlue bossBlue;
    private Collider2D hitbox;
    /// <summary>
    /// Static, so it applies to every boss hitbox at once rather than per instance.
    /// </summary>
    public static bool spinKnockbackHit;

    /// <summary>
    /// Both reset on enable so each activation of the hitbox can mark the player at most once.
    /// </summary>
    private bool playerAvoidedHit, alreadyAppliedMark;

    private void Awake() {
        bossBlue = GetComponentInParent<BossBlue>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable() {
        // Reset here because the same pooled hitbox is reused for later attacks.
        playerAvoidedHit = false;
        alreadyAppliedMark = false;
    }

    private void OnTriggerStay2D(Collider2D collision) {
        IDamageable hitTarget = collision.GetComponent<IDamageable>();
        if (hitTarget != null) {
            if (collision.gameObject.CompareTag("BlueArmorTag")) {
                int dir;
                if (bossBlue.aux.transform.position.x < collision.transform.position.x) dir = 1;
                else dir = -1;

                hitTarget.TakeHit(99, dir, bossBlue.BossCurrentEffect, null);
            }
            else if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) { // HarmfulObjectsLayerMask
                // Avoiding multiple hits in the same frame for our player if we are not using the special hitbox method (we are not in the spinningKick method)
                if (!collision.gameObject.CompareTag("PlayerTag") || bossBlue.NewAttackWithHitbox) {

                    // The tolerance of 0.01 lets a contact at the top edge of the target's bounds
                    // still count as a downward hit.
                    if ((collision.gameObject.CompareTag("PlayerTag") &&
                        (collision.ClosestPoint(hitbox.bounds.center)).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        || bossBlue.BossBlueSM.CurrentState == bossBlue.BossBlueAttack4) // This base is the 4th attack of the boss
                        GameMaster.EnemyDownwardsHitOnPlayer = true; // applying to georgee

                    // See which side we are hitting from
                    int dir;
                    if (bossBlue.aux.transform.position.x < collision.transform.position.x) dir = 1;
                    else dir = -1;

                    // Spin knockback skips TakeHit for the player and applies stun and knockback
                    // directly, then marks the hit by hand so later checks see it.
                    if (spinKnockbackHit) {
                        if (collision.gameObject.CompareTag("PlayerTag") && bossBlue.Player.CanTakeHit) {
                            bossBlue.NewAttackWithHitbox = false;
                            bossBlue.Player.StartPlayerStun(bossBlue.bossBlueData.spearTornadoKnockbackDuration); // applying different times for boss and player damage
                            bossBlue.Player.StartVariableKnockback(bossBlue.bossBlueData.spearTornadoKnockbackVelocity, Vector2.right, dir, bossBlue.bossBlueData.spearTornadoKnockbackDuration); // with the special attack its more x kb
                            ((IDamageable)hitTarget).HasTakenHit = true;
                            bossBlue.gameMaster.QueueShakeCamera(bossBlue.bossBlueData.spearTornadoKnockbackShakeIntensity, bossBlue.bossBlueData.spearTornadoKnockbackShakeDuration, 1); // shaking the camera
                            bossBlue.Anim.SetTrigger("trigger");
                        }
                        else if (collision.gameObject.CompareTag("PlayerDecoyTag")) {
                            hitTarget.TakeHit(99, dir, bossBlue.BossCurrentEffect, null);
                            bossBlue.Anim.SetTrigger("trigger");
                        }
                    }
                    // Avoiding sideways hits if the boss is in the attack 6
                    else if (bossBlue.BossBlueSM.CurrentState == bossBlue.BossBlueAttack6) {
                        // Dashing players pass through the wind draft; NewAttackWithHitbox is
                        // cleared so it pushes only once per attack.
                        if (collision.gameObject.CompareTag("PlayerTag") && bossBlue.Player.StateMachine.CurrentState != bossBlue.Player.DashState) {
                            bossBlue.Player.StartPlayerStun(bossBlue.bossBlueData.windDraftDuration);
                            bossBlue.Player.StartVariableKnockback(bossBlue.bossBlueData.windDraftSpeedY, new Vector2(bossBlue.bossBlueData.windDraftSpeedXMultiplier, 1),
                                dir, bossBlue.bossBlueData.windDraftDuration, bossBlue.bossBlueData.windDraftCurve);
                            bossBlue.NewAttackWithHitbox = false;
                            bossBlue.Player.InputHandler.SetDodgeRollInputToFalse();
                        } else if (collision.gameObject.CompareTag("PlayerDecoyTag")) {
                            hitTarget.TakeHit(99, dir, bossBlue.BossCurrentEffect, null);
                        }
                    }
                    else {
                        hitTarget.TakeHit(bossBlue.BossCurrentDamage, dir, bossBlue.BossCurrentEffect, null);
                        if (collision.gameObject.CompareTag("PlayerTag") && hitTarget.HasTakenHit) {
                            bossBlue.NewAttackWithHitbox = false; // avoiding extra hits with a knockback for example
                            if (bossBlue.Player.HasTakenDamage) {
                                // Recovering part of the posture for our boss (different from dark bringer in which no posture was recovered)
                                bossBlue.ChangePosture(bossBlue.MaxPosture * bossBlue.bossBlueData.playerHurtMaxPostureRecoverMultiplier);
                                // A hit that did damage shortens the combo, never below one
                                // remaining attack.
                                if (bossBlue.RemainingAttacksInCombo > 1) {
                                    bossBlue.RemainingAttacksInCombo--;
                                }
                            }
                        }
                    }

                    // Applying a stack of the mark if the boss does the phantom cuts and the player doesn't get hit
                    // Not applying it instantly because we want to check if the attack actually hit the player
                    if (bossBlue.ShouldApplyPhantomCutStack) {
                        if (hitTarget.HasTakenHit) {
                            playerAvoidedHit = false;
                            bossBlue.ShouldApplyPhantomCutStack = false;
                        }
                        else if (bossBlue.Player.StateMachine.CurrentState != bossBlue.Player.DashState && bossBlue.Player.StateMachine.CurrentState != bossBlue.Player.HurtState) // avoiding spinny and avoiding it while in hurtState because it seems glitchy
                            playerAvoidedHit = true;
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        // Applying the mark if the player didn't get hit
        if (bossBlue.ShouldApplyPhantomCutStack && playerAvoidedHit && !alreadyAppliedMark && BossBlueMarkScript.instance.BlueMarkStacks < bossBlue.bossBlueData.phantomCutsMaxStacks && collision.gameObject.CompareTag("PlayerTag")) {
            alreadyAppliedMark = true;
            // Creates the mark on the first stack; later stacks reuse the existing instance.
            if (!FindObjectOfType<BossBlueMarkScript>()) {
                bossBlue.ActivateObjectFromPool(bossBlue.bossBlueData.phantomCutsMarkObj, GameMaster.CurrentTargetForEnemiesList[0].position, Quaternion.Euler(0, 0, 0),
                       GameMaster.CurrentTargetForEnemiesList[0]);
            }

            if (BossBlueMarkScript.instance.BlueMarkStacks == 0) {
                bossBlue.phantomCutsHudAnimator.gameObject.SetActive(true);
            }
            // The HUD gets the count before the increment, so 0 is shown for the first stack.
            bossBlue.phantomCutsHudAnimator.SetInteger("modifier", BossBlueMarkScript.instance.BlueMarkStacks);
            BossBlueMarkScript.instance.BlueMarkStacks++;


            bossBlue.ActivateObjectFromPool(bossBlue.bossBlueData.phantomCutsAfterimageObj, bossBlue.Player.transform.position,
                Quaternion.Euler(0, 180 + bossBlue.transform.rotation.eulerAngles.y, 0)); // Spawning an after image of our player to understand that it is a hit from that direction (its like the player was there)
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.bluePhantomCutsMark, bossBlue.Player.playerPositionVirtual.position);
        }
    }
}
