/*
 * Cycles the particle system's texture sheet start frame through an inspector list of frame
 * numbers, switching every timeBetweenStartFrameSwitchs seconds.
 */
using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

public class ParticleSystemStartFrameRandomizerScript : MonoBehaviour
{
    [SerializeField] private float timeBetweenStartFrameSwitchs = 0.1f;
    
    private ParticleSystem.TextureSheetAnimationModule ts;
    private ParticleSystem ps;
    
    [SerializeField] private int[] startFrameArray; // Set in the inspector
    private float lastTime;
    private int index;
    /// <summary>
    /// Sprite count read once in Awake and used to turn frame numbers into fractions.
    /// </summary>
    private float maxSheetValue;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        ts = ps.textureSheetAnimation;
        maxSheetValue = ts.spriteCount;
    }

    private void Update()
    {
        if (Time.time >= lastTime + timeBetweenStartFrameSwitchs)
        {
            lastTime = Time.time;
            // Converts the frame to a fraction of the sprite count, clamped to 0..1. For example,
            // frame 3 of 8 sprites gives 0.375.
            ts.startFrame = Mathf.InverseLerp(0, maxSheetValue, startFrameArray[index]);
            // Wraps back to the first entry after the last one.
            if (index < startFrameArray.Length - 1)
            {
                index++;
            }
            else
                index = 0;
        }
    }
}
