/*
 * A pooled falling-statue attack: the statue jumps out of view, drops a sword over the current
 * enemy target, then falls onto that spot, hurting characters and breaking blue armor it overlaps.
 * The expected order is OnEnable, then GoToOutOfScreenPos, then DropSword. The sword tween's
 * completion schedules StatueDrop by name, and the statue's landing clears the static instance. A
 * hub statue skips all of this in OnEnable and only sets an animator bool. The static instance
 * refers to the most recently enabled non-hub statue.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class BossBlueAnimatedStatue : MonoBehaviour {

    public BossBlue bossBlue;
    /// <summary>
    /// Awake fills this from the found boss when it is left empty. Break reads this field, while
    /// the other methods read bossBlue.bossBlueData.
    /// </summary>
    [SerializeField] private BossBlueData bossBlueData;
    [SerializeField] private GameObject sword;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject statueJumpEffects;
    [SerializeField] private GameObject swordGroundEffects;
    [SerializeField] private GameObject breakParticles;
    [SerializeField] private bool hubStatue;
    /// <summary>
    /// Holds whichever tween is running; each tween's completion callback resets it to null.
    /// </summary>
    private Tween currentTween;
    /// <summary>
    /// DropSword unparents the sword, and HideSword puts it back at this local position.
    /// </summary>
    private Vector2 swordStartPos;

    public static BossBlueAnimatedStatue instance;
    public bool statueIsReadyToFall;
    /// <summary>
    /// Limits player damage to one registered hit per activation; OnEnable clears it.
    /// </summary>
    private bool alreadyHitPlayer;
    private Vector3 statueJumpEffectsStartPos;
    private EventInstance statueAttackSoundInstance;

    void Awake() {
        swordStartPos = sword.transform.localPosition; // Storing the starting position of the sword
        bossBlue = FindObjectOfType<BossBlue>();

        // Setting the data reference in case we didn't do it in the inspector
        if (bossBlueData == null && bossBlue != null) {
            bossBlueData = bossBlue.bossBlueData;
        }

        statueJumpEffectsStartPos = statueJumpEffects.transform.localPosition;
    }

    void OnEnable() {
        if (!hubStatue) {
            anim.ResetTrigger("trigger");
            anim.ResetTrigger("break");
            breakParticles.SetActive(false);

            alreadyHitPlayer = false;
            statueIsReadyToFall = false;

            // Making the statue our main reference
            instance = this;

            // Moving the statue to the middle layer
            spriteRenderer.sortingLayerName = "Mid Background";

            // Making sure the effects are invisible until we need them
            swordGroundEffects.SetActive(false);

            // After the first enable the effects are no longer a child, so they are re-placed
            // relative to the statue's current position on every reuse.
            statueJumpEffects.transform.position = transform.position + statueJumpEffectsStartPos;
            statueJumpEffects.SetActive(false);
            // Detached so the jump effect stays put while the statue tweens upward.
            statueJumpEffects.transform.parent = null;

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueLoyalArmy_Jump, transform.position);
        }
        else {
            anim.SetBool("hubStatue", true);
        }
    }

    public void GoToOutOfScreenPos() {
        statueJumpEffects.SetActive(true);
        // Statue goes to higher position using the tween
        currentTween = transform.DOMoveY(bossBlue.bossBlueData.loyalArmyOutOfScreenHeight, bossBlue.bossBlueData.loyalArmyJumpTime).SetEase(Ease.OutCirc)
            .OnComplete(() => { currentTween = null; statueIsReadyToFall = true; });
    }

    public void DropSword() {
        // Sound
        if (!statueAttackSoundInstance.isValid()) {
            statueAttackSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueLoyalArmy_Land);
        }

        RuntimeManager.AttachInstanceToGameObject(statueAttackSoundInstance, sword.gameObject);
        statueAttackSoundInstance.start();

        // Stays 0 when the target is not tagged as the player, so no velocity prediction is
        // applied.
        float predictDistance = 0;
        float newX;
        if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag")) {
            int direction = 0;
            // A 0.1 dead zone keeps drifting velocities from causing a prediction. For example, a
            // velocity x of 3 with a predict distance of 2 gives an offset of +2.
            if (GameMaster.playerStaticRef.rb.velocity.x > 0.1f) direction = 1;
            else if (GameMaster.playerStaticRef.rb.velocity.x < -0.1f) direction = -1;

            predictDistance = bossBlue.bossBlueData.loyalArmyPredictDistance * direction;
        }

        // Keeps the drop at least the minimum distance from the boss. With the boss at x 0, a
        // minimum of 4, and target plus prediction at 3, |3| < 4, so newX becomes 4. If the target
        // were at -1, newX would be -4; a target exactly on the boss goes to +4.
        if (Mathf.Abs((GameMaster.CurrentTargetForEnemiesList[0].position.x + predictDistance) - bossBlue.transform.position.x) < bossBlue.bossBlueData.loyalArmyStatueMinDistanceFromBoss) {
            int direction2 = 1;
            if (GameMaster.CurrentTargetForEnemiesList[0].position.x + predictDistance < bossBlue.transform.position.x) {
                direction2 = -1;
            }

            newX = bossBlue.transform.position.x + bossBlue.bossBlueData.loyalArmyStatueMinDistanceFromBoss * direction2;
        }
        else {
            newX = GameMaster.CurrentTargetForEnemiesList[0].position.x + predictDistance;
        }

        transform.position = new Vector3(newX, transform.position.y, 0);

        // Unparented so the sword's world-space tween is independent of the statue.
        sword.transform.parent = null;
        sword.SetActive(true);
        currentTween = sword.transform.DOMoveY(bossBlue.bossBlueData.loyalArmySwordGroundHeight, bossBlue.bossBlueData.loyalArmySwordDropTime).SetEase(Ease.Linear)
            .OnComplete(() => {
                bossBlue.gameMaster.QueueShakeCamera(bossBlue.bossBlueData.loyalArmySwordShakeIntensity,
                    bossBlue.bossBlueData.loyalArmySwordShakeDuration, 0); // Shaking the camera a bit
                currentTween = null;
                // Calling the statue drop after a delay
                Invoke("StatueDrop", bossBlue.bossBlueData.loyalArmyDelayForStatueAfterSword);
                swordGroundEffects.SetActive(true);
            });
    }

    public void StatueDrop() {
        // Moves from the background sorting layer to the gameplay layer and resets the tint to
        // white, overriding the row color set at spawn.
        spriteRenderer.sortingLayerName = "Enemy And Platforms";
        gameObject.layer = (int)GameMaster.Layers.MinibossLayer;
        spriteRenderer.color = Color.white;
        anim.SetTrigger("trigger");

        currentTween = transform.DOMoveY(bossBlue.bossBlueData.loyalArmyStatueGroundHeight, bossBlue.bossBlueData.loyalArmyStatueDropTime).SetEase(Ease.Linear)
            .OnComplete(() => {
                bossBlue.gameMaster.QueueShakeCamera(bossBlue.bossBlueData.loyalArmyStatueShakeIntensity,
                    bossBlue.bossBlueData.loyalArmyStatueShakeDuration, 1); // Shaking the camera a bit
                currentTween = null;
                instance = null;
            });
    }
    public void HideSword() {
        sword.SetActive(false);
        sword.transform.parent = transform;
        sword.transform.localPosition = swordStartPos;
    }
    /// <summary>
    /// Runs on every physics step while overlapping, so each hit path needs its own guard.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision) {
        IDamageable hitTarget = collision.GetComponent<IDamageable>();
        if (hitbox.enabled && hitTarget != null) {
            if (collision.gameObject.CompareTag("BlueArmorTag")) {
                int dir;
                if (transform.position.x < collision.transform.position.x) dir = 1;
                else dir = -1;

                // Blue armor takes 99 damage, pushed in the direction away from the statue.
                hitTarget.TakeHit(99, dir, bossBlue.BossCurrentEffect, null);
            }
            else if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) {
                // Non-player characters can be hit on every step; the player is hit only until a
                // hit registers.
                if (!collision.gameObject.CompareTag("PlayerTag") || !alreadyHitPlayer) {
                    if (collision.gameObject.CompareTag("PlayerTag")) {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }

                    hitTarget.TakeHit(bossBlue.bossBlueData.loyalArmyDamage, 2, bossBlue.BossCurrentEffect, null);
                    // The flag is set only when the hit registered, so an ignored hit leaves later
                    // steps able to hit.
                    if (collision.gameObject.CompareTag("PlayerTag") && hitTarget.HasTakenHit) {
                        alreadyHitPlayer = true;
                        // Shortens the boss combo, but never below 1.
                        if (bossBlue.Player.HasTakenDamage && bossBlue.RemainingAttacksInCombo > 1) {
                            bossBlue.RemainingAttacksInCombo--;
                        }
                    }
                }
            }
        }
    }

    public void Break(int direction) {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueLoyalArmy_Break, transform.position);

        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBlueData.loyalArmyStatueBreakShakeIntensityAndDuration.x, bossBlueData.loyalArmyStatueBreakShakeIntensityAndDuration.y, 1);
        // A direction of 1 gives a y rotation of 0, and -1 gives 180, mirroring the particles.
        breakParticles.transform.rotation = Quaternion.Euler(0, 90 - (90 * direction), 0);
        breakParticles.SetActive(true);
        anim.SetTrigger("break");
    }

    public void ReturnToPool() {
        // The GO can be deactivated but could still return to pool at the end of the boss fight when it exists in the scene for other reasons like
        // having meed the conditions to create it
        if (bossBlue != null && gameObject.activeSelf) {
            statueAttackSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
            bossBlue.ReturnObjectToPool(this.gameObject);
        }
    }
}
