using DG.Tweening;
using UnityEngine;

/// <summary>
/// Taira's pink projectile. A basic bullet flies along its right axis at the speed curve's speed
/// (or the burst speed after SpeedBurst) and is pooled on touching ground or walls, or once its
/// curve ends. A shuriken is thrown past the target and waits there until ShurikenRecall.
/// </summary>
public class TairaPinkBullet : MonoBehaviour
{
    public enum TairaBulletType { basicBullet, shuriken }

    /// <summary>
    /// Set this before calling the pool's spawn method, as BossPinkBasicBulletScript's
    /// currentStaticBulletType; each bullet copies it when it activates.
    /// </summary>
    public static TairaBulletType staticBulletType;

    [SerializeField] Collider2D thisCollider;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] Transform spriteTransform;

    private TairaBossScript tairaBoss;
    private TairaBulletType thisBulletType;
    private Tween currentTween;
    private bool alreadyHit;
    private bool speedBurst;
    private float curveTime;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        thisBulletType = staticBulletType;
        alreadyHit = false;
        speedBurst = false;
        curveTime = 0f;
        KillCurrentTweenIfNotNull();

        if (thisBulletType == TairaBulletType.shuriken)
        {
            ThrowShuriken();
        }
    }

    /// <summary>
    /// The throw aims at the target, turned by up to pinkShurikenRandomThrowAngle and kept within
    /// pinkShurikenMaxThrowAngle of the horizontal, and goes pinkShurikenAddedDistanceFromTarget
    /// past it, never below pinkShurikenUnderwaterHeight.
    /// </summary>
    private void ThrowShuriken()
    {
        TairaData data = tairaBoss.tairaData;
        Vector2 startPosition = transform.position;
        Vector2 toTarget = (Vector2)GameMaster.CurrentTargetForEnemiesList[0].position - startPosition;
        float side = toTarget.x < 0f ? -1f : 1f;

        float angle = Mathf.Atan2(toTarget.y, Mathf.Abs(toTarget.x)) * Mathf.Rad2Deg + Random.Range(-data.pinkShurikenRandomThrowAngle, data.pinkShurikenRandomThrowAngle);
        angle = Mathf.Clamp(angle, -data.pinkShurikenMaxThrowAngle, data.pinkShurikenMaxThrowAngle) * Mathf.Deg2Rad;
        float distance = toTarget.magnitude + data.pinkShurikenAddedDistanceFromTarget;

        Vector2 endPosition = startPosition + new Vector2(Mathf.Cos(angle) * side, Mathf.Sin(angle)) * distance;
        endPosition.y = Mathf.Max(endPosition.y, data.pinkShurikenUnderwaterHeight);

        currentTween = transform.DOMove(endPosition, distance * data.pinkShurikenTweenDurationByDistance).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    private void FixedUpdate()
    {
        if (thisBulletType == TairaBulletType.shuriken)
        {
            rb.velocity = Vector2.zero;
            spriteTransform.rotation = Quaternion.Euler(spriteTransform.eulerAngles.x, spriteTransform.eulerAngles.y, spriteTransform.eulerAngles.z + Time.deltaTime * tairaBoss.tairaData.pinkShurikenRotationSpeed);
            return;
        }

        curveTime += Time.deltaTime;

        AnimationCurve speedCurve = tairaBoss.tairaData.pinkBulletSpeedCurve;
        if (speedCurve.length > 0 && curveTime > speedCurve[speedCurve.length - 1].time)
        {
            ReturnToPool();
            return;
        }

        rb.velocity = transform.right * (speedBurst ? tairaBoss.tairaData.pinkBulletSpeedBurstSpeed : speedCurve.Evaluate(curveTime));
    }

    /// <summary>
    /// From now on the basic bullet flies at pinkBulletSpeedBurstSpeed.
    /// </summary>
    public void SpeedBurst()
    {
        speedBurst = true;
    }

    /// <summary>
    /// The shuriken flies back to the hand, can hit again on the way, and is pooled on arrival.
    /// </summary>
    public void ShurikenRecall(Vector3 position)
    {
        KillCurrentTweenIfNotNull();
        alreadyHit = false;
        currentTween = transform.DOMove(position, tairaBoss.tairaData.pinkShurikenRetrievalTweenDuration).SetEase(Ease.InSine).OnComplete(() =>
        {
            currentTween = null;
            ReturnToPool();
        });
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable _hittableObject = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && _hittableObject != null && (!collision.CompareTag("PlayerTag") || !alreadyHit))
        {
            int dirToHit;

            // The side the bullet is on decides the push, as for Taira's other projectiles.
            if (thisCollider.bounds.center.x > collision.bounds.center.x)
            {
                dirToHit = -1;
            }
            else
            {
                dirToHit = 1;
            }

            _hittableObject.TakeHit(1, dirToHit, HitEffectsScript.HitEffect.None);

            if (_hittableObject.HasTakenHit && collision.CompareTag("PlayerTag"))
            {
                alreadyHit = true;
            }
        }
        else if (thisBulletType == TairaBulletType.basicBullet && (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || collision.CompareTag("WallTag") || collision.CompareTag("GroundTag")))
        {
            ReturnToPool();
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

    public void ReturnToPool()
    {
        if (gameObject != null && tairaBoss != null)
        {
            KillCurrentTweenIfNotNull();
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
