/*
 * Receives hits on the boss sword and, while the relics are active, knocks it back. It sets the
 * static swordIsHurting flag and a move angle, which YellowSwordScript's FixedUpdate turns into a
 * velocity along swordHurtCurve. It also ends any attack in progress and tweens the sword's tilt
 * back to level after a delay.
 */
using DG.Tweening;
using UnityEngine;

public class YellowSwordHurtboxScript : MonoBehaviour, IDamageable
{
    [SerializeField]
    private YellowSwordScript swordScript = default;
    [SerializeField]
    private HitEffectsScript hitEffectsScript = default;
    [SerializeField]
    private Collider2D hitbox = default;
    private float lastHurtTime = default;
    /// <summary>
    /// Static and shared with YellowSwordScript, whose FixedUpdate clears it when the hurt curve's
    /// time runs out.
    /// </summary>
    public static bool swordIsHurting = false;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!swordScript.bossYellow.RelicsAreActive)
        {
            return;
        }
        // Hits arriving within 0.1 s of the last hurt are dropped entirely, with no effects.
        if (attackerCollider == null || Time.time < lastHurtTime + 0.1f)
        {
            return;
        }

        // From here on the hit counts and shows effects, even when the sword then skips the
        // knockback.
        HasTakenHit = true;
        hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, this.hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

        if (swordScript.IsStuck || swordIsHurting)
        {
            return;
        }
        // Relies on enum order: every value from BigPlayerKnockbackLeft to BigPlayerKnockbackDown
        // is ignored for knockback and doesn't restart the 0.1 s window.
        if (hitEffect >= HitEffectsScript.HitEffect.BigPlayerKnockbackLeft && hitEffect <= HitEffectsScript.HitEffect.BigPlayerKnockbackDown)
        {
            return;
        }

        lastHurtTime = Time.time;

        // Angle in radians from the attacker's center to the sword's center, so the sword is
        // pushed away; an attacker directly to the left gives 0.
        float angle = Mathf.Atan2(this.hitbox.bounds.center.y - attackerCollider.bounds.center.y, this.hitbox.bounds.center.x - attackerCollider.bounds.center.x);
        swordScript.anim.SetTrigger("hurt");
        swordScript.transform.rotation = Quaternion.Euler(0, 0, 0);
        swordIsHurting = true;
        swordScript.SwordHurtCurveTime = 0;
        swordScript.SetSwordMoveAngle(angle);
        swordScript.FinishAttack();
        // The running tween is killed so it can't move the sword against the knockback velocity.
        swordScript.KillCurrentTweenIfNotNull();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_Hurt, this.transform.position);

        swordScript.CurrentSwordTween = swordScript.transform.DORotate(new Vector3(0, this.swordScript.transform.rotation.eulerAngles.y, 0), 0.5f).SetDelay(swordScript.bossYellow.bossYellowData.swordHurtMoveDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            swordScript.CurrentSwordTween = null;
        });
    }
}
