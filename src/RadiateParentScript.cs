/*
 * Runs the mirror's radiate attack. After an optional delay it turns on the child lasers and
 * rotates this parent about Z on each physics step. Once the data's total duration has passed, it
 * sends the mirror back and starts the boss's radiate cooldown.
 */
using UnityEngine;

public class RadiateParentScript : MonoBehaviour
{
    [SerializeField] private YellowMirrorScript yellowMirror;

    [SerializeField] private GameObject[] radiateLasers;

    public bool radiateIsActive = false;
    private float startTime;

    void Update()
    {
        if (radiateIsActive)
        {
            if (Time.time >= startTime + yellowMirror.bossYellow.bossYellowData.mirrorRadiateTotalDuration)
            {
                radiateIsActive = false;
                yellowMirror.SetMirrorShouldReturnToDefaultPos();
                yellowMirror.bossYellow.RadiateCooldownStartTime = Time.time;
            }
        }
    }

    void FixedUpdate()
    {
        if (radiateIsActive)
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed step, so the speed is in degrees
            // per second.
            transform.Rotate(0, 0, yellowMirror.bossYellow.bossYellowData.mirrorRadiateRotationSpeed * Time.deltaTime);
        }
    }

    public void InvokeRadiate(float invokeTime)
    {
        Invoke(nameof(Radiate), invokeTime);
    }

    public void Radiate()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowLaser_Multiple, transform.position);

        yellowMirror.lasersPulseParticles[0].transform.parent.gameObject.SetActive(true);

        radiateIsActive = true;
        startTime = Time.time;

        float rotationValue = 0;

        // A 180 degree Y turn when the player is to the right flips the local Z axis, reversing
        // the visible spin; the starting Z angle is random.
        if (yellowMirror.bossYellow.Player.playerPositionVirtual.position.x > transform.position.x)
        {
            rotationValue = 180;
        }

        transform.rotation = Quaternion.Euler(0, rotationValue, Random.Range(0, 360));

        // Static, so the flag is shared by every YellowLaserScript.
        YellowLaserScript.radiateAttack = true;

        for (int i = 0; i < radiateLasers.Length; i++)
        {
            radiateLasers[i].SetActive(true);
        }
    }
}
