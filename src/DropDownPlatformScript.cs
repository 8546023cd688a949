/*
 * Runs a platform that the player can drop through and the foreground sprites shown while standing
 * on it. The static currentDropDownPlatform is set by whichever platform's trigger the
 * player-tagged collider stays in. SetPlatformColliderToTrigger turns that platform's collider
 * into a trigger and fires dropDownEvent. Each frame, Logic makes the collider solid again once
 * the platform is no longer current or no longer touches whatIsPlayerGroundCollider, except during
 * variable knockback. Logic also switches the foreground sprites to match
 * foregroundSpritesShouldBeActive, which the trigger callbacks set.
 */
using UnityEngine;
using UnityEngine.Events;

public class DropDownPlatformScript : MonoBehaviour
{
    /// <summary>
    /// One reference shared by all instances: the last platform to receive OnTriggerStay2D from the
    /// player becomes current.
    /// </summary>
    public static DropDownPlatformScript currentDropDownPlatform;

    [SerializeField] private Collider2D platformCollider;
    [SerializeField] private LayerMask whatIsPlayerGroundCollider;
    [SerializeField] private SpriteRenderer[] foregroundSprites;
    public UnityEvent dropDownEvent;

    private bool foregroundSpritesShouldBeActive;

    public bool ForegroundSpritesAreActive { get; private set; }

    private void Update()
    {
        Logic();
    }

    private void Logic()
    {
        // Solidity is not restored while the player suffers variable knockback.
        if (platformCollider.isTrigger && !GameMaster.playerStaticRef.IsSufferingVariableKnockback)
        {
            if (currentDropDownPlatform != this || !platformCollider.IsTouchingLayers(whatIsPlayerGroundCollider))
            {
                platformCollider.isTrigger = false;
            }
        }

        // Example: after a drop-through, isTrigger is true, so the sprites are hidden on the next
        // frame.
        if (ForegroundSpritesAreActive)
        {
            if (platformCollider.isTrigger || !platformCollider.enabled)
            {
                foregroundSpritesShouldBeActive = false;
            }
        }

        if (foregroundSprites != null)
        {
            // Sprites are switched only on a change of state, so SetActive is not called every
            // frame.
            if (foregroundSpritesShouldBeActive && !ForegroundSpritesAreActive)
            {
                ForegroundSpritesAreActive = true;

                for (int i = 0; i < foregroundSprites.Length; i++)
                {
                    if (foregroundSprites[i] != null)
                    {
                        foregroundSprites[i].gameObject.SetActive(true);
                    }
                }
            }
            else if (!foregroundSpritesShouldBeActive && ForegroundSpritesAreActive)
            {
                ForegroundSpritesAreActive = false;

                for (int i = 0; i < foregroundSprites.Length; i++)
                {
                    if (foregroundSprites[i] != null)
                    {
                        foregroundSprites[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when no platform is current.
    /// </summary>
    public static void SetPlatformColliderToTrigger()
    {
        if (currentDropDownPlatform != null)
        {
            currentDropDownPlatform.platformCollider.isTrigger = true;
            currentDropDownPlatform.foregroundSpritesShouldBeActive = false;

            if (currentDropDownPlatform.dropDownEvent != null)
            {
                currentDropDownPlatform.dropDownEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Returns false when no platform is current.
    /// </summary>
    public static bool CheckIfPlatformColliderIsTrigger()
    {
        if (currentDropDownPlatform != null)
        {
            return currentDropDownPlatform.platformCollider.isTrigger;
        }

        return false;
    }

    /// <summary>
    /// GetComponentsInChildren includes the collider's own GameObject, so every Collider2D there
    /// and below is turned off. Logic then hides the sprites because the platform collider is
    /// disabled.
    /// </summary>
    public void DisablePlatformCollider()
    {
        platformCollider.enabled = false;

        Collider2D[] childColliders = platformCollider.gameObject.GetComponentsInChildren<Collider2D>();
        foreach (var item in childColliders)
        {
            item.enabled = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 12)
        {
            // The tag is checked on the collider's parent, not on the collider's own object.
            if (collision.transform.parent.CompareTag("PlayerTag"))
            {
                // While the player is ledge-grabbing, the platform stays current and the sprites
                // stay requested.
                if (!GameMaster.playerStaticRef.LedgeGrabState.isLedgeGrabbing)
                {
                    if (currentDropDownPlatform == this)
                    {
                        currentDropDownPlatform = null;
                    }

                    foregroundSpritesShouldBeActive = false;
                }
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 12)
        {
            if (collision.transform.parent.CompareTag("PlayerTag"))
            {
                // The platform the player lingers in last takes over the static reference from any
                // other platform.
                if (currentDropDownPlatform != this)
                {
                    currentDropDownPlatform = this;
                }

                // Sprites are requested only while the platform is solid and the player is
                // grounded.
                if (!platformCollider.isTrigger && GameMaster.playerStaticRef.IsGrounded)
                {
                    foregroundSpritesShouldBeActive = true;
                }
            }
        }
    }

    /// <summary>
    /// Update no longer runs once the component is disabled, so the flag is forced off and Logic
    /// runs once here to hide the sprites.
    /// </summary>
    private void OnDisable()
    {
        foregroundSpritesShouldBeActive = false;
        Logic();
    }
}
