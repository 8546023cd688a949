using FMODUnity;
using UnityEngine;

public class CyanFollowProjectile : MonoBehaviour // Script for projectiles that follow the target in an included attack (4th boss attack)
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Transform aux;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private TrailRenderer trail;

    private Vector3 currentTarget = new Vector3(0, 0, 0);         // Position of the shown target in the moment
    private Vector2 directionVector = new Vector2(0, 0);
    private BossCyan bossCyan;

    private bool isExploding;

    private float curveTime;                                      // Used for several movement and visual effects curves of the projectiles
    private float fadeCurveDuration;

    private float currentSpeed;

    private bool alreadyHitPlayer;
    private bool playedAccelerateSound;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
        // Fade length is the time of the fade curve's last key, so lengthening the curve lengthens
        // the fade.
        fadeCurveDuration = bossCyan.bossCyanData.sharpFeathersFadeCurve.keys[bossCyan.bossCyanData.sharpFeathersFadeCurve.keys.Length - 1].time;
    }

    private void OnEnable()
    {
        alreadyHitPlayer = false;
        playedAccelerateSound = false;

        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 1);       // Visually reseting it
        curveTime = 0;
        isExploding = false;
        currentTarget = GameMaster.CurrentTargetForEnemiesList[0].position;
    }

    private void Update()
    {
        if(GameMaster.IsFightingBoss == false)                                // Return to pool when leaving boss fight
        {
            ReturnToPool();
            return;
        }

        // curveTime was reset to 0 in Explode, so the same field now times the fade.
        if (isExploding == true)                                            // Changes opacity equally to its target curve
        {
            curveTime += Time.deltaTime;
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, bossCyan.bossCyanData.sharpFeathersFadeCurve.Evaluate(curveTime));

            if(curveTime >= fadeCurveDuration)
            {
                ReturnToPool();
                return;
            }
        }
        else if(playedAccelerateSound == false && curveTime >= bossCyan.bossCyanData.sharpFeathersCurveTimeForSpeedSound)   // Speed up sound
        {
            playedAccelerateSound = true;
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_SharpFeathers_Accelerate, transform.position);
        }
    }

    private void FixedUpdate()
    {
        if (isExploding == false)
        {
            // This is deltaTime inside FixedUpdate, which is the fixed step, so the curves run on
            // physics time.
            curveTime += Time.deltaTime;

            currentTarget = GameMaster.CurrentTargetForEnemiesList[0].position;

            float angle = Mathf.Atan2(currentTarget.y - transform.position.y,           // Simple aim vector calculation
                                        currentTarget.x - transform.position.x) + bossCyan.bossCyanData.sharpFeathersAngleIncreaseRadians;
            directionVector.Set(Mathf.Cos(angle), Mathf.Sin(angle));
            Vector3 direction = (currentTarget - transform.position).normalized;

                    // Set rotation of the projectile using the value calculated before
            Quaternion lookRotToTarget = Quaternion.LookRotation(Vector3.forward, direction);           
            Quaternion targetRot = Quaternion.Euler(0, 0, lookRotToTarget.eulerAngles.z + 90);          // Add 90 degrees because the sprite is upside to the right

            // The rotation curve caps turn speed in degrees per second, so a low value makes wide
            // arcs and the projectile can miss.
            Quaternion rot = Quaternion.RotateTowards(                                                  // Set the rotation depending on a curve which
                transform.rotation,                                                                     // makes it look better and turn around in the end
                targetRot,
                bossCyan.bossCyanData.sharpFeathersRotationCurve.Evaluate(curveTime) * Time.deltaTime);
            rb.SetRotation(rot);

            // Assign the final value to move the object based on a speed curve

            currentSpeed = bossCyan.bossCyanData.sharpFeathersSpeedCurve.Evaluate(curveTime);
            // Movement follows the current facing, not the direct line to the target, so it lags
            // behind turning.
            rb.velocity = transform.right * currentSpeed;

            // Trail length runs opposite to speed: at the first speed key the trail is max (y), at
            // the last key it is min (x).
            trail.time = Mathf.Lerp(bossCyan.bossCyanData.sharpFeathersTrailMinAndMax.y, 
                                    bossCyan.bossCyanData.sharpFeathersTrailMinAndMax.x, 
                                    Mathf.InverseLerp(bossCyan.bossCyanData.sharpFeathersSpeedCurve.keys[0].value,
                                    bossCyan.bossCyanData.sharpFeathersSpeedCurve.keys[bossCyan.bossCyanData.sharpFeathersSpeedCurve.keys.Length - 1].value,
                                    currentSpeed));
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(isExploding == false)
        {
            IDamageable target = collision.GetComponent<IDamageable>(); // Checks only if it's a damageable object (to exclude any other object that may enter these trigger)

            // Targets on layer 10 are damaged; layer 8 (ground) makes it explode; anything else is
            // ignored.
            if (target != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) // Hitting an enemy and object is damageable
            {
                if (collision.gameObject.CompareTag("PlayerTag") == false || alreadyHitPlayer == false)
                {
                    if (collision.gameObject.CompareTag("PlayerTag") == true)
                    {
                        if(collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }
                    int projectileDirection;
                    if (rb.velocity.x < 0)
                    {
                        projectileDirection = -1;
                    }
                    else
                    {
                        projectileDirection = 1;
                    }
                    // Knockback direction follows the sign of the horizontal velocity; zero counts
                    // as rightward.
                    target.TakeHit(bossCyan.bossCyanData.sharpFeathersDamage, projectileDirection, HitEffectsScript.HitEffect.None, hitbox);

                    if (collision.gameObject.CompareTag("PlayerTag") && target.HasTakenHit == true) // Mark logic if it hit player
                    {
                        alreadyHitPlayer = true;
                        if (bossCyan.Player.HasTakenDamage == true && bossCyan.CurrentMark != null)
                        {
                            bossCyan.CurrentMark.ExplodeMark();
                        }
                    }
                }
            }
            else if(collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer) // Explodes when hits ground
            {
                Explode();
            }
        }
    }

    private void Explode()
    {
        isExploding = true;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_SharpFeathers_Impact, transform.position);
        bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.sharpFeathersHitGroundShakeIntensityAndDuration.x, bossCyan.bossCyanData.sharpFeathersHitGroundShakeIntensityAndDuration.y, 1);
        curveTime = 0;
    }

    private void ReturnToPool()
    {
        if(gameObject.activeSelf && bossCyan != null)
        {
            bossCyan.ReturnObjectToPool(gameObject);
        }
    }
}
