/*
 * Plays the fish animation in repeating cycles. Whenever animationCooldown seconds have passed,
 * Update turns on the waterfall fish and schedules the river fish to turn on
 * delayForRiverFishActivation seconds later. Disabling the component cancels any pending river
 * call and hides the river fish.
 */
using UnityEngine;

public class AnimatedFishHandlerScript : MonoBehaviour
{
    [SerializeField] private float animationCooldown = 2;
    [SerializeField] private float delayForRiverFishActivation = 1;

    [SerializeField] private GameObject waterfallFishObj;
    [SerializeField] private GameObject riverFishObj;

    private float startTime;

    void Awake()
    {
        // Backdates the first cycle by a random 0 to cooldown seconds. For example, with a
        // cooldown of 2 and a roll of 1.5, the first cycle fires 0.5 s after Awake.
        startTime = Time.time - Random.Range(0, animationCooldown);
    }

    void Update()
    {
        if (Time.time >= startTime + animationCooldown)
        {
            startTime = Time.time;
            if (waterfallFishObj != null) waterfallFishObj.SetActive(true);
            // The string must match the method name exactly, because a rename is not caught at
            // compile time.
            Invoke("ActivateRiverFishObj", delayForRiverFishActivation);
        }
    }

    private void ActivateRiverFishObj()
    {
        if (riverFishObj != null) riverFishObj.SetActive(true);
    }

    private void OnDisable()
    {
        if (riverFishObj != null)
        {
            CancelInvoke("ActivateRiverFishObj");
            riverFishObj.SetActive(false);
        }
    }
}
