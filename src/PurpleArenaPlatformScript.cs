/*
 * Runs one arena platform on two flags, PlatformIsActive and PlatformStartedFalling, while the
 * Animator triggers drop, instantDrop and rise do the movement. Each Update makes the colliders
 * and the drop-down trigger object match PlatformIsActive, and lowers the platform while the
 * player or the boss stands on it. The boss, the crusher and timed invokes call the drop and rise
 * methods, and megaCrusherZone groups platforms so a crusher can cancel or trigger rises for one
 * zone. The static platformThatBossIs records the boss's platform, which SetPlatformIsActiveToTrue
 * uses to put the boss back on it.
 */
using UnityEngine;

public class PurpleArenaPlatformScript : MonoBehaviour
{
    // Variables
    [SerializeField] private Collider2D platformPlayerCollider, platformBossCollider;
    [SerializeField] public Transform playerProximityAux;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private int platformNumber;
    [SerializeField] private GameObject triggerDropDownObj;
    [SerializeField] private int megaCrusherZone;
    [SerializeField] private DropDownPlatformScript platformScript;
    private Animator anim;
    public static float lastPlatformDropTime;
    public bool PlayerIsOnPlatform { get; private set; }
    public bool BossIsOnPlatform { get; set; }
    public bool PlatformIsActive { get; private set; }
    public bool PlatformStartedFalling { get; private set; }
    public static PurpleArenaPlatformScript platformThatBossIs;

    private void Awake()
    {
        PlatformStartedFalling = false;
        anim = GetComponent<Animator>();
        // Platforms start active, and SetPlatformIsActiveToTrue also runs its boss check at this
        // point.
        SetPlatformIsActiveToTrue();
    }

    // Update is called once per frame
    private void Update()
    {
        // Assegura que n„o h· nenhuma destas plataformas direcionando a cair enquanto n„o estiver no chefe
        if (!GameMaster.IsFightingBoss && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 0)
        {
            // Queda imediata
            if (PlatformIsActive)
            {
                InstantDropPlatform();
            }
            // Cancela Invoke de subida para nenhuma plataforma subir depois que a luta acabar
            else
            {
                CancelRiseInvoke();
            }
        }

        // Condiá„o de caso esteja ativa
        if (PlatformIsActive)
        {
            // When active, the boss collider is solid and the player collider and drop-down
            // trigger are on.
            if (platformBossCollider.isTrigger)
            {
                platformBossCollider.isTrigger = false;
            }
            // Writes happen only on a change of state, so the drop-down object is toggled once per
            // transition rather than every frame.
            if (!platformPlayerCollider.enabled)
            {
                platformPlayerCollider.enabled = true;
                platformPlayerCollider.isTrigger = false;
                triggerDropDownObj.SetActive(true);
            }
            if (!PlayerIsOnPlatform && !BossIsOnPlatform)
            {
                anim.SetBool("lower", false);
            }
            else
            {
                anim.SetBool("lower", true);
            }
        }
        // Caso n„o tenha ativo
        else
        {
            // When inactive, the boss collider becomes a trigger that blocks nothing, and the
            // player collider and drop-down trigger are off.
            if (!platformBossCollider.isTrigger)
            {
                platformBossCollider.isTrigger = true;
            }
            if (platformPlayerCollider.enabled)
            {
                platformPlayerCollider.enabled = false;
                triggerDropDownObj.SetActive(false);
            }
        }
    }

    public void SetSpriteRendererToBackground()
    {
        spriteRenderer.sortingLayerName = "Front Background";
    }

    public void SetSpriteRendererToForeground()
    {
        spriteRenderer.sortingLayerName = "Enemy And Platforms";
    }

    public bool CheckIfZoneIsEqual(int zone)
    {
        return megaCrusherZone == zone;
    }

    public void CancelInvokeIfTargetZone(int zone)
    {
        if (megaCrusherZone == zone)
        {
            CancelRiseInvoke();
        }
    }

    public void CancelRiseInvoke()
    {
        CancelInvoke("RisePlatform");
    }

    /// <summary>
    /// Only an active platform is flagged and animated here, and PlatformIsActive is cleared at
    /// once; DropPlatform leaves that to SetPlatformIsActiveToFalse. Either way any pending rise is
    /// cancelled.
    /// </summary>
    public void InstantDropPlatform()
    {
        if (PlatformIsActive)
        {
            PlatformIsActive = false;
            PlatformStartedFalling = true;
            anim.SetTrigger("instantDrop");
            anim.ResetTrigger("drop");
            anim.ResetTrigger("rise");
        }
        CancelRiseInvoke();
    }

    /// <summary>
    /// Ignores repeat calls while the platform is already falling, but still cancels any scheduled
    /// rise.
    /// </summary>
    public void DropPlatform()
    {
        if (!PlatformStartedFalling)
        {
            PlatformStartedFalling = true;
            anim.SetTrigger("drop");
            anim.ResetTrigger("rise");
        }
        CancelRiseInvoke();
    }

    /// <summary>
    /// Cancelling before Invoke keeps only one RisePlatform pending. For example, calling with 3
    /// and then with 5 makes the platform rise 5 s after the second call.
    /// </summary>
    public void DropPlatform(float timeToRiseAgain)
    {
        if (!PlatformStartedFalling)
        {
            PlatformStartedFalling = true;
            anim.SetTrigger("drop");
            anim.ResetTrigger("rise");
        }
        CancelRiseInvoke();
        Invoke("RisePlatform", timeToRiseAgain);
    }

    public void PlayDropPlatformSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(GameMaster.playerStaticRef.fmodEventsData.fmodBossData.purpleArenaPlatform_Drop, transform.position);
    }

    public void PlayRisePlatformSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(GameMaster.playerStaticRef.fmodEventsData.fmodBossData.purpleArenaPlatform_Rise, transform.position);
    }

    /// <summary>
    /// Resets the mechanisms only while automatic platform drops are on.
    /// </summary>
    public void ResetMechanisms()
    {
        if (BossPurple.autoPlatformDropsAreActive)
        {
            BossPurple.mainBossPurple.purpleArenaMechanismsManager.SetMechanismsToDefault(DataSingleton.BossFightLevel < BossPurple.mainBossPurple.bossPurpleData.overclockMinLvToUse);
        }
    }

    /// <summary>
    /// Clearing PlatformStartedFalling makes the platform droppable again and keeps the crusher
    /// from lifting it twice.
    /// </summary>
    public void RisePlatform()
    {
        anim.SetTrigger("rise");
        anim.ResetTrigger("drop");
        PlatformStartedFalling = false;
    }

    public void SetPlatformIsActiveToTrue()
    {
        PlatformIsActive = true;
        // If the boss was last recorded on this platform and has a cloud platform reference, it is
        // returned to this platform: grounded, gravity reset and cloud deactivated.
        if (platformThatBossIs == this && BossPurple.mainBossPurple.CloudPlatformReference != null)
        {
            BossPurple.mainBossPurple.IsGrounded = true;
            BossPurple.mainBossPurple.ResetGravity();
            BossPurple.mainBossPurple.DeactivateCloudPlatformIfPossible();
        }
    }

    public void SetPlatformIsActiveToFalse()
    {
        PlatformIsActive = false;
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // The player counts as on the platform only while grounded, whether by contact or by
        // trigger overlap; leaving clears the flag whether the player is grounded or not.
        if (collision.gameObject.CompareTag("PlayerTag") && GameMaster.playerStaticRef.IsGrounded)
        {
            PlayerIsOnPlatform = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerTag"))
        {
            PlayerIsOnPlatform = false;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerTag") && GameMaster.playerStaticRef.IsGrounded)
        {
            PlayerIsOnPlatform = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerTag"))
        {
            PlayerIsOnPlatform = false;
        }
    }
}
