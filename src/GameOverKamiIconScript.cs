/*
 * Sets up a kami icon on the defeat screen. When it is enabled, it chooses the breaking or the
 * intact animation from a static flag and tints its particle systems to the child sprite's colour.
 * Its public methods play result sounds, queue a camera shake and tell DefeatScreenScript when the
 * animation has finished.
 */
using UnityEngine;

public class GameOverKamiIconScript : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] particleSystemToPaintArray;
    [SerializeField] private float screenShakeIntensity;
    [SerializeField] private float screenShakeDuration;
    /// <summary>
    /// OnEnable reads this static flag only once, so it must be set before the icon is enabled.
    /// </summary>
    public static bool iconBreak;

    void OnEnable()
    {
        this.GetComponent<Animator>().SetBool("break", iconBreak);

        // Uses the first SpriteRenderer that GetComponentInChildren finds as the colour source for
        // every listed particle system.
        Color newColor = this.GetComponentInChildren<SpriteRenderer>().color;
        for (int i = 0; i < particleSystemToPaintArray.Length; i++)
        {
            var main = particleSystemToPaintArray[i].main;
            main.startColor = newColor;
        }
    }

    public void ShakeCamera()
    {
        // The shake lock is lifted for this one queued shake and then set to true. The lock ends
        // up set, whatever its earlier value.
        GameMaster.ScreenShakeLock = false;
        FindObjectOfType<GameMaster>().QueueShakeCamera(screenShakeIntensity, screenShakeDuration, 999);
        GameMaster.ScreenShakeLock = true;
    }

    public void PlayerGemSurgeSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.resultsGemSurge, Camera.main.transform.position);
    }

    public void PlayerGemBreakSound()
    {
        // The break plays the surge sound and then the break sound at the main camera's position.
        PlayerGemSurgeSound();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.resultsGemBreak, Camera.main.transform.position);
    }

    public void AnimationFinishedTrigger()
    {
        FindObjectOfType<DefeatScreenScript>().KamiIconFinishedAnimation();
    }


}
