/*
 * Breakable platform: on the first player contact it breaks at once if the player is in the impact
 * state; otherwise it plays landing particles and an animator trigger. OnEnable restores the
 * intact look so a re-enabled platform can break again.
 */
using UnityEngine;

public class UndergroundBreakPlatform : MonoBehaviour
{
    [SerializeField] private GameObject platformSpritesParentObj;
    [SerializeField] private GameObject particlesParentObj, landingParticlesObj;
    [SerializeField] private Animator anim;
    [SerializeField] private float breakShakeIntensity = 0.2f, breakShakeDuration = 0.5f;
    private bool isBreaking = false;

    private void OnEnable()
    {
        platformSpritesParentObj.SetActive(true);
        particlesParentObj.SetActive(false);
        landingParticlesObj.SetActive(false);
        isBreaking = false;
        // Clears a trigger left pending from an earlier run so the animation does not fire on
        // re-enable.
        anim.ResetTrigger("trigger");
    }

    public void StartPlatformBreak()
    {
        platformSpritesParentObj.SetActive(false);
        particlesParentObj.SetActive(particlesParentObj);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.orangePlatformBreak, transform.position);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(breakShakeIntensity, breakShakeDuration, 1);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isBreaking && collision.CompareTag("PlayerTag"))
        {
            // Set before the state check, so a platform that only played its landing reaction also
            // ignores later contacts until it is re-enabled.
            isBreaking = true;
            if(GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.ImpactState)
            {
                StartPlatformBreak();
            }
            else
            {
                landingParticlesObj.SetActive(true);
                anim.SetTrigger("trigger");
            }
        }
    }
}
