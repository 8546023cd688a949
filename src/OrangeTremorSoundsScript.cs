/*
 * Makes periodic tremors in the orange boss's area until that boss has been defeated. Every
 * tremorIntervals seconds it queues a camera shake scaled by the player's distance and activates
 * the particle object nearest the player. It then plays the tremor and debris sounds and, if the
 * player has stood on the break platform, swaps that platform for its breaking particles. OnEnable
 * resets the timer, the platform state and the defeat check.
 */
using UnityEngine;
using FMODUnity;

public class OrangeTremorSoundsScript : MonoBehaviour
{
    [SerializeField] private float tremorIntervals = 4;
    [SerializeField] private EventReference tremorSoundRef, debris;
    [SerializeField] private GameObject[] tremorParticles;
    [SerializeField] private Transform tremorSourcePoint;
    private float lastTremorTime;
    private Player player;

    [SerializeField] private float parameterIncreaseMaxRadius = 30;
    [SerializeField] private float parameterIncreaseMinRadius = 5;
    [SerializeField] private float shakeMaxStrength = 0.4f;
    [SerializeField] private float shakeMinStrength = 0.1f;
    [SerializeField] private GameObject breakPlatformDefaultObj, breakPlatformParticles;
    private float distance;

    bool orangeWasDefeated;
    private bool playerIsOnBreakPlatform;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void OnEnable()
    {
        playerIsOnBreakPlatform = false;
        lastTremorTime = Time.time;
        // Defeat is read only on enable, so a defeat during this activation does not stop the
        // tremors.
        orangeWasDefeated = DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.ORANGE);
        breakPlatformParticles.SetActive(false);
        breakPlatformDefaultObj.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (!orangeWasDefeated)
        {
            if (Time.time >= lastTremorTime + tremorIntervals)
            {
                distance = Vector2.Distance(transform.position, player.playerPositionVirtual.position);
                // Example: radii 30 and 5, distance 17.5 gives 0.5, times 0.4 makes 0.2. At 30 or
                // more the value is 0, which is clamped up to 0.1. At 5 or less it reaches 0.4.
                // The upper bound is 5.
                player.gameMaster.QueueShakeCamera(Mathf.Clamp(Mathf.InverseLerp(parameterIncreaseMaxRadius, parameterIncreaseMinRadius, distance) * shakeMaxStrength, shakeMinStrength, 5f), 1, 1);
                GameObject vfx = null;
                for (int i = 0; i < tremorParticles.Length; i++)
                {
                    // Entry 0 is always taken first as the baseline, even if its parent is
                    // inactive. A later entry replaces it only if its parent is active in the
                    // hierarchy and it is closer to the player. The array must not be empty.
                    if (i == 0 || (tremorParticles[i].transform.parent.gameObject.activeInHierarchy && Vector2.Distance(player.transform.position, tremorParticles[i].transform.position) < Vector2.Distance(player.transform.position, vfx.transform.position)))
                    {
                        vfx = tremorParticles[i];
                    }
                }
                vfx.SetActive(true);
                lastTremorTime = Time.time;
                // The debris sound shares the tremorSoundRef check, so both are silent when that
                // reference is unset.
                if (!tremorSoundRef.IsNull)
                {
                    AudioSingletonScript.Instance.PlayOneShot(tremorSoundRef, transform.position);
                    AudioSingletonScript.Instance.PlayOneShot(debris, player.transform.position);
                }
                // The flag stays true until the next OnEnable, so each later tremor reapplies the
                // broken platform.
                if (playerIsOnBreakPlatform)
                {
                    breakPlatformDefaultObj.SetActive(false);
                    breakPlatformParticles.SetActive(true);
                }
            }
        }
    }

    public void SetPlayerIsOnBreakPlatform ()
    {
        playerIsOnBreakPlatform = true;
    }

}
