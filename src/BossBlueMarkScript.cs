using FMODUnity;
using UnityEngine;

/// <summary>
/// Holds the phantom cut stacks on the player and, once triggered, spends one stack per cut at a
/// fixed interval.
/// </summary>
public class BossBlueMarkScript : MonoBehaviour {
    public static BossBlueMarkScript instance;
    [SerializeField] private GameObject darkBg;

    public int BlueMarkStacks { get; set; }
    private float lastCutTime;
    private bool markIsDealingDamage;

    private BossBlue bossBlue;

    private float currentAngle, angleIncreasePerCut;

    private void Awake() {
        bossBlue = FindObjectOfType<BossBlue>();
        instance = this;
    }

    private void OnEnable() {
        markIsDealingDamage = false;
    }

    private void Update() {
        // Each stack produces one cut spaced by the delay; with no stacks left the mark returns to
        // the pool.
        if (markIsDealingDamage && Time.time >= lastCutTime + bossBlue.bossBlueData.phantomCutsDelayBetweenDamages) {
            if (BlueMarkStacks > 0) {
                SpawnPhantomCut(false);
            }
            else {
                ReturnToPool();
            }
        }
    }

    public void SpawnPhantomCut(bool firstTime) {
        // The per-player damage flag resets only on the first cut of a sequence, so multiplayer
        // damage is limited across the whole sequence.
        if (firstTime) {
            BossBluePhantomCut.alreadyDamagedPlayer = false;

            currentAngle = Random.Range(0, 360);
            // We want to allow a gap of a single cut that we can't avoid doing the dodge roll, or dodging to the side
            // With 90 degrees gap we allow the dodgeRoll and the direction towards the boss as the accepted successful dodge
            // With 120 degrees gap we allow to just dodge towards the boss direction
            // We would like to avoid the posibillity of dying to an unavoidable set of hits
            if (BlueMarkStacks == 3)
                angleIncreasePerCut = 120;
            else angleIncreasePerCut = 90;
            
            darkBg.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.bluePhantomCutsFinish, bossBlue.Player.playerPositionVirtual.position);
        }

        lastCutTime = Time.time;
        // Decremented before spawning, so after the final cut the timer runs once more and Update
        // returns the mark to the pool.
        BlueMarkStacks--;

        // setting variables to exit the trigger and apply the new damage eventually
        markIsDealingDamage = true;

        // Spawning a new cut
        bossBlue.ActivateObjectFromPool(bossBlue.bossBlueData.phantomCutObj, bossBlue.Player.playerPositionVirtual.position,
            Quaternion.Euler(0, 0, currentAngle), bossBlue.Player.playerPositionVirtual);

        // Variable saves adding the angle for the next cut to have it at an angle from the target player position
        currentAngle += angleIncreasePerCut;
    }

    /// <summary>
    /// Pooled directly instead of through ReturnObjectToPool; the background is turned off first so
    /// it doesn't linger.
    /// </summary>
    public void ReturnToPool() {
        darkBg.SetActive(false);
        bossBlue.gameObjectPoolBossBlue.Add(this.gameObject);
        this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        this.gameObject.SetActive(false);
    }
}
