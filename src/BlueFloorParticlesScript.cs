using UnityEngine;


/// <summary>
/// Drives the x velocity over lifetime of every listed particle system along curve, scaled by
/// targetSpeedX.
/// </summary>
public class BlueFloorParticlesScript : MonoBehaviour 
{
    [SerializeField] private ParticleSystem[] particles;
    [SerializeField] private AnimationCurve curve;
    // Set FloorParticlesSpeedX the target speed for the particles. If above zero, it will transition the speed per frame gradually to that direction. 
    // If underneath zero, it will transition to that direction instead, until it approaches zero. If zero, it will do nothing.
    private float targetSpeedX;
    ParticleSystem.VelocityOverLifetimeModule mainM;
    ParticleSystem.MinMaxCurve minMaxCurve;
    private float curveTime;
    private bool isStopping;
    private float curveDuration;

    private void Awake()
    {
        // Needs the curve to have at least one key.
        var lastKeyframe = curve[curve.length - 1];
        curveDuration = lastKeyframe.time;
        // TwoConstants with min equal to max gives one constant speed.
        minMaxCurve.mode = ParticleSystemCurveMode.TwoConstants;
    }

    void FixedUpdate()
    {
        if (isStopping == true)
        {
            // Stopping plays the curve backward from time 1. With a target of 3 and curve(1) of 1,
            // the speed falls to curve(0) * 3, then the target is cleared.
            curveTime -= Time.deltaTime;
            for (int i = 0; i < particles.Length; i++)
            {
                minMaxCurve.constantMin = curve.Evaluate(curveTime) * targetSpeedX;
                minMaxCurve.constantMax = minMaxCurve.constantMin;
                // The module struct writes through to its particle system, so setting x on this
                // copy updates the particles.
                mainM = particles[i].velocityOverLifetime;
                mainM.x = minMaxCurve;
            }
            if (curveTime <= 0f)
            {
                isStopping = false;
                targetSpeedX = 0f;
            }
        }
        else if (targetSpeedX != 0)
        {
            curveTime += Time.deltaTime;
            for (int i = 0; i < particles.Length; i++)
            {
                minMaxCurve.constantMin = curve.Evaluate(curveTime) * targetSpeedX;
                minMaxCurve.constantMax = minMaxCurve.constantMin;
                mainM = particles[i].velocityOverLifetime;
                mainM.x = minMaxCurve;
            }
        }
    }
    
    public void SetFloorParticlesSpeedX(float speedX)
    {
        // Every call restarts the ramp from the start of the curve.
        curveTime = 0f;
        targetSpeedX = speedX;
        isStopping = false;
    }

    public void ResetFloorParticlesSpeedX()
    {
        // Always starts the wind-down at time 1, wherever the ramp had reached.
        curveTime = 1f;
        isStopping = true;
    }


}
