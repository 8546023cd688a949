/*
 * Makes a banner that basic attacks can cut. A hit above the highCutHeight marker shows the
 * high-broken sprite, fires both the high and low effects and disables the collider. A hit below
 * it, when a low cut is allowed, shows the low-broken sprite and shrinks the box collider to the
 * stored low-cut size and offset. OnEnable restores the uncut sprite, the collider shape and the
 * hidden effects. Any accepted hit sets HasTakenHit, so only the first basic-attack hit after each
 * enable has an effect.
 */
using FMODUnity;
using UnityEngine;

public class DestructibleBannerScript : MonoBehaviour, IDamageable
{
    [SerializeField] private SpriteRenderer activeSprite;
    [SerializeField] private Sprite notBrokenSprite;
    [SerializeField] private Sprite brokenSpriteLow;
    [SerializeField] private Sprite brokenSpriteHigh;

    [SerializeField] private GameObject highCutEffect;
    [SerializeField] private GameObject lowCutEffect;
    [SerializeField] private GameObject[] lowDirectedParticles;
    [SerializeField] private GameObject[] lowNotDirectedParticles;
    [SerializeField] private GameObject[] highDirectedParticles;
    [SerializeField] private GameObject[] highNotDirectedParticles;
    [SerializeField] private EventReference destroySound;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private BoxCollider2D thisCollider;

    /// <summary>
    /// The collider shape that OnEnable restores each time the banner is enabled.
    /// </summary>
    [SerializeField] private Vector2 notCutColliderOffsets;
    [SerializeField] private Vector2 notCutColliderSize;

    /// <summary>
    /// The collider shape applied after a low cut.
    /// </summary>
    [SerializeField] private Vector2 lowCutColliderOffsets;
    [SerializeField] private Vector2 lowCutColliderSize;

    /// <summary>
    /// Only this transform's world Y is read: hit points above it count as a high cut.
    /// </summary>
    [SerializeField] private Transform highCutHeight;

    [SerializeField] private bool lowPartCanBeCut;

    private bool alreadyCutLowPart;
    private bool highCut; // if false it is low cut.

    private Color workColor;

    private void Awake()
    {
        thisCollider = GetComponent<BoxCollider2D>();
    }

    private void OnEnable()
    {
        thisCollider.size = notCutColliderSize;
        thisCollider.offset = notCutColliderOffsets;

        if (highCutEffect != null)
        {
            highCutEffect.SetActive(false);
        }

        if (lowCutEffect != null)
        {
            lowCutEffect.SetActive(false);
        }

        for (int i = 0; i < highDirectedParticles.Length; i++)
        {
            highDirectedParticles[i].SetActive(false);
        }

        for (int i = 0; i < highNotDirectedParticles.Length; i++)
        {
            highNotDirectedParticles[i].SetActive(false);
        }

        for (int i = 0; i < lowDirectedParticles.Length; i++)
        {
            lowDirectedParticles[i].SetActive(false);
        }

        for (int i = 0; i < lowNotDirectedParticles.Length; i++)
        {
            lowNotDirectedParticles[i].SetActive(false);
        }

        // Resetting the sprite, together with the collider reset above, puts the banner back in
        // its uncut state.
        activeSprite.sprite = notBrokenSprite;
        thisCollider.enabled = true;

        // alreadyCutLowPart starts true when low cuts are disabled, so a low hit then skips the
        // low-cut branch.
        alreadyCutLowPart = !lowPartCanBeCut;

        HasTakenHit = false;
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Only Basic_Attack hits count.
        if (!HasTakenHit && hitEffect == HitEffectsScript.HitEffect.Basic_Attack)
        {
            // This is the banner collider's point nearest the attacker's center. Example: with
            // highCutHeight at y = 2, a point at y = 2.5 is a high cut, while y = 1.8 or exactly 2
            // is a low cut.
            var closestPoint = thisCollider.ClosestPoint(attackerCollider.bounds.center);
            var yAngle = 0f;
            // If that point lies right of the banner's center, directed particles are given a
            // 180-degree Y rotation, keeping their own X and Z angles.
            if (closestPoint.x > thisCollider.bounds.center.x)
            {
                yAngle = 180;
            }

            highCut = closestPoint.y > highCutHeight.position.y;
            
            // This is set before the branch, so a low hit that skips the low-cut branch still
            // plays the destroy sound and uses up the hit.
            HasTakenHit = true;

            if (!destroySound.IsNull)
            {
                AudioSingletonScript.Instance.PlayOneShot(destroySound, transform.position);
            }

            if (highCut)
            {
                if (highCutEffect != null)
                {
                    highCutEffect.SetActive(true);
                }

                for (int i = 0; i < highDirectedParticles.Length; i++)
                {
                    highDirectedParticles[i].transform.SetPositionAndRotation(highDirectedParticles[i].transform.position, Quaternion.Euler(highDirectedParticles[i].transform.rotation.eulerAngles.x, yAngle, highDirectedParticles[i].transform.rotation.eulerAngles.z));
                    highDirectedParticles[i].SetActive(true);
                }

                for (int i = 0; i < highNotDirectedParticles.Length; i++)
                {
                    highNotDirectedParticles[i].SetActive(true);
                }

                // A high cut plays the low-part particles as well as the high ones.
                for (int i = 0; i < lowDirectedParticles.Length; i++)
                {
                    lowDirectedParticles[i].transform.SetPositionAndRotation(lowDirectedParticles[i].transform.position, Quaternion.Euler(lowDirectedParticles[i].transform.rotation.eulerAngles.x, yAngle, lowDirectedParticles[i].transform.rotation.eulerAngles.z));
                    lowDirectedParticles[i].SetActive(true);
                }

                for (int i = 0; i < lowNotDirectedParticles.Length; i++)
                {
                    lowNotDirectedParticles[i].SetActive(true);
                }

                activeSprite.sprite = brokenSpriteHigh;
                // Only a high cut disables the collider; a low cut keeps it, reshaped.
                thisCollider.enabled = false;
            }
            else
            {
                if (!alreadyCutLowPart)
                {
                    if (lowCutEffect != null)
                    {
                        lowCutEffect.SetActive(true);
                    }

                    for (int i = 0; i < lowDirectedParticles.Length; i++)
                    {
                        lowDirectedParticles[i].transform.SetPositionAndRotation(lowDirectedParticles[i].transform.position, Quaternion.Euler(lowDirectedParticles[i].transform.rotation.eulerAngles.x, yAngle, lowDirectedParticles[i].transform.rotation.eulerAngles.z));
                        lowDirectedParticles[i].SetActive(true);
                    }

                    for (int i = 0; i < lowNotDirectedParticles.Length; i++)
                    {
                        lowNotDirectedParticles[i].SetActive(true);
                    }

                    activeSprite.sprite = brokenSpriteLow;
                    // Size and offset change together, so the box stays aligned with the
                    // low-broken sprite's shape.
                    thisCollider.size = lowCutColliderSize;
                    thisCollider.offset = lowCutColliderOffsets;
                    alreadyCutLowPart = true;
                }
            }
        }
    }

    /// <summary>
    /// Copies RGB from color and replaces alpha through the shared workColor field. Color is a
    /// struct, so the caller gets a copy.
    /// </summary>
    private Color ReturnColorWithTargetOpacity(Color color, float opacity)
    {
        workColor.a = opacity;
        workColor.b = color.b;
        workColor.g = color.g;
        workColor.r = color.r;

        return workColor;
    }
}
