/*
 * Reports contact with layer 17 to the parent platform component by setting its BossIsOnPlatform
 * flag while the contact lasts and clearing it on collision or trigger exit. It also records that
 * platform as the static platformThatBossIs while an object named bossObjName stays in contact.
 */
using UnityEngine;

public class BossPurplePlatformBossColliderScript : MonoBehaviour
{
    // Variables
    private readonly string bossObjName = "BossPurple";
    private PurpleArenaPlatformScript script;

    private void Awake()
    {
        // Cached once, so every callback assumes a PurpleArenaPlatformScript exists on this object
        // or one of its parents.
        script = GetComponentInParent<PurpleArenaPlatformScript>();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 17)
        {
            script.BossIsOnPlatform = true;
        }

        if (collision.gameObject.name == bossObjName && PurpleArenaPlatformScript.platformThatBossIs != this)
        {
            PurpleArenaPlatformScript.platformThatBossIs = script;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 17)
        {
            script.BossIsOnPlatform = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 17)
        {
            script.BossIsOnPlatform = false;
        }
    }
}
