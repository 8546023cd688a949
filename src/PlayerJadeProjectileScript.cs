/*
 * Pooled jade projectile whose strength grows with the health the player has lost. On enable it
 * derives an index from current health, which selects the movement curve, scale, damage and hit
 * effect. FixedUpdate sets velocity along the projectile's facing from the movement curve. Update
 * fades the alpha near the end of the curve, turns damage off partway through the fade, and
 * returns the projectile to the pool when the curve time runs out. A local hit list limits damage
 * to once per target per activation.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerJadeProjectileScript : MonoBehaviour
{
    /// <summary>
    /// Both statics are set on every enable and never cleared here, so they reflect the latest
    /// activation.
    /// </summary>
    public static float lastJadeGemActivationTime;
    public static bool jadeGemShouldBeActive;
    /// <summary>
    /// Incremented on enable and decremented in ReturnToPool.
    /// </summary>
    private static int numberOfActiveProjectiles;

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;

    [SerializeField] private SpriteRenderer spriteRenderer;

    private Player player;

    private int projectileDirection;

    private Vector2 workVector;
    private float curveTime;
    private int lostHealthPower;
    private float curveDuration;
    private AnimationCurve currentAnimationCurve;

    private List<IDamageable> damagedReferenceList = new List<IDamageable>();

    private float fadeCurveTime;
    private bool isFading;
    private float fadeCurveDuration;

    private Vector3 scaleVector;

    private bool canDealDamage;

    private Color currentProjectileColor;

    private void Awake()
    {
        curveTime = 0f;
        fadeCurveTime = 0f;

        player = FindObjectOfType<Player>();

        currentProjectileColor = spriteRenderer.color;

        // The fade length is the time of the fade curve's last key; the same fade curve serves
        // every power level.
        Keyframe fadeCurveLastKeyframe = player.playerData.playerRetaliationData.jadeProjectileFadeCurve[player.playerData.playerRetaliationData.jadeProjectileFadeCurve.length - 1];
        fadeCurveDuration = fadeCurveLastKeyframe.time;

        canDealDamage = false;
    }

    void OnEnable()
    {
        damagedReferenceList.Clear();

        ActivateHitbox();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerJadeSkillCast, transform.position);

        numberOfActiveProjectiles++;

        jadeGemShouldBeActive = true;

        lastJadeGemActivationTime = Time.time;

        // At 7 or more health the index is 0, at 3 health it is 4, and at 1 or 0 health it is 6.
        lostHealthPower = Mathf.Clamp(7 - player.PlayerHealth.PlayerCurrentHealth, 0, 6);

        isFading = false;

        curveTime = 0f;
        fadeCurveTime = 0f;

        currentAnimationCurve = player.playerData.playerRetaliationData.jadeProjectileMovementCurve[lostHealthPower];

        scaleVector.Set(player.playerData.playerRetaliationData.retaliateProjectileScaleArray[lostHealthPower], player.playerData.playerRetaliationData.retaliateProjectileScaleArray[lostHealthPower], transform.localScale.z);

        transform.localScale = scaleVector;

        Keyframe lastKeyframe = currentAnimationCurve[currentAnimationCurve.length - 1];
        curveDuration = lastKeyframe.time;

        // Maps the facing angle to the direction code passed to TakeHit: 1 for 0°, -1 for 180°, 2
        // for 90° and 3 for 270°. Any other angle keeps the code from the previous activation.
        if (transform.localRotation.eulerAngles.z == 0)
        {
            projectileDirection = 1;
        }
        else if (Mathf.Approximately(transform.localRotation.eulerAngles.z, 180f))
        {
            projectileDirection = -1;
        }
        else if (transform.localRotation.eulerAngles.z == 90)
        {
            projectileDirection = 2;
        }
        else if (Mathf.Approximately(transform.localRotation.eulerAngles.z, 270f))
        {
            projectileDirection = 3;
        }

        currentProjectileColor.a = 1f;

        spriteRenderer.color = currentProjectileColor;
    }

    void Update()
    {
        // The fade begins once the remaining curve time is no more than the fade length; for
        // example, with a 1.0 s curve and a 0.3 s fade, it starts at 0.7 s.
        if (curveTime >= curveDuration - fadeCurveDuration)
        {
            isFading = true;
        }

        if (isFading)
        {
            fadeCurveTime += Time.deltaTime;

            // Damage turns off after 80% of the fade; ActivateHitbox on the next enable turns it
            // back on.
            if (canDealDamage == true && fadeCurveTime >= fadeCurveDuration * 0.8f)
                canDealDamage = false;

            currentProjectileColor.a = player.playerData.playerRetaliationData.jadeProjectileFadeCurve.Evaluate(fadeCurveTime);

            spriteRenderer.color = currentProjectileColor;
        }

        if (curveTime >= curveDuration)
        {
            ReturnToPool();
        }
    }

    private void FixedUpdate()
    {
        curveTime += Time.deltaTime;

        // curveTime advances only in physics steps, and Update reads it for the fade and end
        // checks.
        workVector = player.playerData.playerRetaliationData.jadeProjectileMovementCurve[lostHealthPower].Evaluate(curveTime) * transform.right;

        rb.velocity = workVector;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableRef = collision.GetComponent<IDamageable>();
        if (damageableRef != null && canDealDamage == true)
        {
            if (CheckIfReferenceIsInList(damageableRef) == false)
                damageableRef.HasTakenHit = false;

            if (damageableRef.HasTakenHit == false)
            {
                damageableRef.TakeHit(player.playerData.playerRetaliationData.retaliateProjectileDamageArray[lostHealthPower], projectileDirection, (HitEffectsScript.HitEffect)player.playerData.playerRetaliationData.retaliateProjectileHitEffectArray[lostHealthPower], hitbox);

                if (damageableRef.HasTakenHit == true)
                {
                    player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.JADE, (player.playerData.playerRetaliationData.retaliateUsagePointsHitPerStack * lostHealthPower));

                    damagedReferenceList.Add(damageableRef);
                }

                // Touching layer 21, or a ground- or wall-tagged object, also ends the projectile,
                // but only after a damage attempt on a target that had not taken a hit.
                if (collision.gameObject.layer == 21 || collision.gameObject.CompareTag("GroundTag") || collision.gameObject.CompareTag("WallTag"))
                {
                    ReturnToPool();
                }
            }
        }
    }

    public void ActivateHitbox()
    {
        canDealDamage = true;
    }

    private bool CheckIfReferenceIsInList(IDamageable reference)
    {
        for (int i = 0; i < damagedReferenceList.Count; i++)
        {
            if (damagedReferenceList[i] == reference)
            {
                return true;
            }
        }

        return false;
    }

    void ReturnToPool()
    {
        if (this.gameObject.activeSelf)
        {
            numberOfActiveProjectiles--;

            // The activeSelf guard stops a second call from decrementing the counter again or
            // adding the object to the pool twice.
            canDealDamage = false;
            isFading = false;

            player.gameObjectPoolPlayer.Add(this.gameObject);
            this.gameObject.SetActive(false);

            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }
}
