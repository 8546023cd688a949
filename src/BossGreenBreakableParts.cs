/*
 * Shows debris for a killed green boss minion from a pooled object. OnEnable copies the static
 * currentMinionType, plays the matching death sound and shows that type's part group. Update
 * returns the object to the boss's pool after timeToDeactivate seconds. The static field must be
 * set before the object is enabled, since it is read only at that moment.
 */
using UnityEngine;

public class BossGreenBreakableParts : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; each copies it into thisMinionType when enabled, so a later change
    /// leaves debris already shown untouched.
    /// </summary>
    public static BossGreen.GreenMinionType currentMinionType;

    [SerializeField] private float timeToDeactivate = 3f;
    [SerializeField] private GameObject spiderParts;
    [SerializeField] private GameObject hornetParts;
    [SerializeField] private GameObject bombardierParts;
    [SerializeField] private GameObject mantisParts;
    [SerializeField] private GameObject bigBeetleParts;

    private BossGreen bossGreen;

    private float startTime;
    private BossGreen.GreenMinionType thisMinionType;

    private void Awake()
    {
        bossGreen = (BossGreen)FindObjectOfType(typeof(BossGreen));
    }
    void Update()
    {
        // Example: with the default 3 s, debris enabled at t=10 is pooled on the first frame at or
        // after t=13.
        if (Time.time >= startTime + timeToDeactivate)
        {
            // Hides every part group, not just the shown one, so the next activation starts empty.
            spiderParts.SetActive(false);
            hornetParts.SetActive(false);
            bombardierParts.SetActive(false);
            mantisParts.SetActive(false);
            bigBeetleParts.SetActive(false);

            // The object rejoins the boss's pool list, then its transform is reset and it is
            // disabled, which lets OnEnable run again on reuse.
            bossGreen.gameObjectPoolBossGreen.Add(gameObject);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            gameObject.SetActive(false);
        }
    }
    private void OnEnable()
    {
        startTime = Time.time;
        thisMinionType = currentMinionType;
        // BigBeetle has its own death sound, while the other four share one. A type matching none
        // of these shows no parts and plays nothing.
        if (thisMinionType == BossGreen.GreenMinionType.Spider)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Minion_Death, transform.position);
            spiderParts.SetActive(true);
        }
        else if (thisMinionType == BossGreen.GreenMinionType.Hornet)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Minion_Death, transform.position);
            hornetParts.SetActive(true);
        }
        else if (thisMinionType == BossGreen.GreenMinionType.Bombardier)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Minion_Death, transform.position);
            bombardierParts.SetActive(true);
        }
        else if (thisMinionType == BossGreen.GreenMinionType.Mantis)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Minion_Death, transform.position);
            mantisParts.SetActive(true);
        }
        else if (thisMinionType == BossGreen.GreenMinionType.BigBeetle)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Death, transform.position);
            bigBeetleParts.SetActive(true);
        }
    }
}
