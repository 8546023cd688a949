/*
 * Moves the transform's Z from its current value toward a target over the span of animationCurve,
 * using the curve as the interpolation factor each frame. InstantlyChangeZposTo jumps there at
 * once instead.
 */
using UnityEngine;

public class ChangeZposScript : MonoBehaviour
{
    public AnimationCurve animationCurve;

    private bool isActive;
    private float currentFinalZpos;
    private float startZpos;
    private float curveTime;
    private Vector3 workVector;

    private float curveDuration;

    private void Awake()
    {
        isActive = false;
        // The last key's time sets how long Update keeps interpolating.
        var lastKeyFrame = animationCurve[animationCurve.length - 1];
        curveDuration = lastKeyFrame.time;
    }

    private void Update()
    {
        if (isActive)
        {
            curveTime += Time.deltaTime;
            // X and Y are reread each frame, so other movement is kept. Example: start 0, target
            // 10 and a curve value of 0.3 give Z = 3.
            workVector.Set(transform.position.x, transform.position.y, Mathf.Lerp(startZpos, currentFinalZpos, animationCurve.Evaluate(curveTime)));
            transform.position = workVector;

            if (curveTime >= curveDuration)
            {
                isActive = false;
            }
        }
    }

    /// <summary>
    /// The start Z is taken now, so calling this mid-move begins from the current position.
    /// </summary>
    public void ChangeZposTo(float finalZ)
    {
        curveTime = 0;
        isActive = true;
        currentFinalZpos = finalZ;
        startZpos = transform.position.z;
    }

    public void InstantlyChangeZposTo(float finalZ)
    {
        // Clearing isActive stops a running interpolation from overwriting the new Z on the next
        // frame.
        isActive = false;
        workVector.Set(transform.position.x, transform.position.y, finalZ);
        transform.position = workVector;
    }
}
