/*
 * Drives a mark that trails above the player by moving its parent's rigidbody toward that point
 * each frame, faster when farther away up to a cap. SetMarkedForDeathActive registers the mark
 * with the boss and loads the per-level attack count. FadeMark and ExplodeMark clear the boss's
 * reference, start the mark cooldown and play the matching animation. ApplyDamage hits the player,
 * and ReturnToPool hands the parent object back to the boss's pool.
 */
using UnityEngine;

public class cyanMarkScript : MonoBehaviour
{
    [HideInInspector] public bool HasTakenHit { get; set; }
    private float startTime;
    private BossCyan bossCyan;

    [SerializeField] private Animator anim;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private Collider2D hitbox;

    private Vector2 workVector;
    private bool isExploding;


    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }
    private void OnEnable()
    {
        isExploding = false;
        startTime = Time.time;
    }
    public void SetMarkedForDeathActive()
    {
        bossCyan.CurrentMark = this;
        // The array is indexed by BossFightLevel - 1, so fight level 1 reads element 0.
        bossCyan.MarkedForDeathRemainingAttacks = bossCyan.bossCyanData.cyanMarkMaxAttacksPerLv[DataSingleton.BossFightLevel-1];
    }

    public void FadeMark()
    {
        // The null check lets fading start only once, even though Update keeps calling FadeMark
        // after the fight ends. ExplodeMark has no such check.
        if (bossCyan.CurrentMark !=null)
        {
            bossCyan.MarkCooldownStartTime = Time.time;
            bossCyan.CurrentMark = null;
            anim.SetTrigger("fading");
        }
    }

    public void ExplodeMark()
    {
        bossCyan.MarkCooldownStartTime = Time.time;
        bossCyan.CurrentMark = null;
        isExploding = true;
        anim.SetTrigger("exploding");
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanMarkExploding, bossCyan.transform.position);
    }

    private void Update()
    {
       
        if (!GameMaster.IsFightingBoss)
        {
            FadeMark();
        }

        workVector.Set(bossCyan.Player.playerPositionVirtual.position.x, bossCyan.Player.playerPositionVirtual.position.y + bossCyan.bossCyanData.cyanMarkHeightFromPlayer);
        // Direction and distance are measured from the parent, because the parent is the object
        // that moves.
        float directionAngle = Mathf.Atan2(workVector.y - transform.parent.position.y, workVector.x - transform.parent.position.x);
        // Example: with markFollowMaxDistanceToLerp 4 and markFollowSpeed 10, a distance of 2
        // gives speed 5, any distance of 4 or more gives 10, and 0 gives 0.
        float actualSpeed = Mathf.Lerp(0f, bossCyan.bossCyanData.markFollowSpeed, Mathf.InverseLerp(0f, bossCyan.bossCyanData.markFollowMaxDistanceToLerp, Vector2.Distance(transform.parent.position, (Vector2)workVector)));
        if (isExploding)actualSpeed *= bossCyan.bossCyanData.markFollowExplodingSpeedMultiplier;
        workVector.Set(actualSpeed * Mathf.Cos(directionAngle) , actualSpeed * Mathf.Sin(directionAngle));
        rb.velocity = workVector;
    }

    public void ApplyDamage()
    {
        bossCyan.Player.SetCanTakeHitTo(true);
        // The downward-hit flag and CanTakeHit are set before TakeHit so the hit goes through with
        // them in effect.
        GameMaster.EnemyDownwardsHitOnPlayer = true;
        bossCyan.Player.TakeHit(1, 2, HitEffectsScript.HitEffect.None, null);
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBasicArrowExplosion, transform.position);
        bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.basicShotExplosionShakeIntensity, bossCyan.bossCyanData.basicShotExplosionShakeDuration, 1);
    }

    private void ReturnToPool()
    {
        // The pooled object is the parent. It is detached from its own parent, disabled and reset
        // to the origin.
        if (transform.parent.gameObject.activeSelf && bossCyan != null)
        {
            bossCyan.gameObjectPoolBossCyan.Add(transform.parent.gameObject);
            transform.parent.parent = null;
            transform.parent.gameObject.SetActive(false);
            transform.parent.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0,0,0));
        }
    }
}
