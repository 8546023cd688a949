using UnityEngine;

/// <summary>
/// Is used on the Boss Green's summon roots on the ground. 
/// </summary>
public class BossGreenSummonRootsScript : MonoBehaviour
{
    public GameObject minionReference;

    private BossGreen bossGreen;

    /// <summary>
    /// Keep track of the summoning zone.
    /// </summary>
    public Vector3 summonZoneToRestore;

    void Awake()
    {
        bossGreen = FindObjectOfType<BossGreen>();
    }

    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Minion_Cocoon, transform.position);
    }

    /// <summary>
    /// Deactivating stops Update, so roots left over after the fight switch off once and stay off.
    /// </summary>
    void Update() // Not a bug! no need to cache the gamemaster.
    {
        if (!GameMaster.IsFightingBoss)
            this.gameObject.SetActive(false);
    }
    public void SummonMinion()
    {
        minionReference.GetComponent<GreenMinionInterface>().Intro();
    }
    public void ReturnToPool()
    {
        // Guard against double return: without it the zone and object would be added to the lists
        // twice and handed out twice.
        if (gameObject.activeSelf)
        {
            minionReference = null; // It's so we can recycle future minions instead of using fresh ones.
            bossGreen.availableZonesForSummon.Add(summonZoneToRestore); // Returns the zone for future summons.
            bossGreen.gameObjectPoolBossGreen.Add(this.gameObject);
            // Reset before deactivating so a reused root starts from the origin with no rotation.
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            gameObject.SetActive(false);
        }
    }
}
