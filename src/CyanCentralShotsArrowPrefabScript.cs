using UnityEngine;

public class CyanCentralShotsArrowPrefabScript : MonoBehaviour // Script for a prefab arrow of shots that cast from the boss to center (1st boss attack central sections)
{
    [SerializeField] private Animator anim;
    [SerializeField] private Transform aux;
    private BossCyan bossCyan;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    // Animation steps and projectile spawn during the cast (called from animator events)

    public void AnimTriggerGrow()
    {
        anim.SetTrigger("grow");
    }

    public void AnimTriggerShoot()
    {
        anim.SetTrigger("shoot");
    }

    public void InstantiateProjectile()
    {
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBasicArrow, bossCyan.transform.position);
        // The projectile copies this prefab's rotation, and its flight direction comes from that
        // rotation.
        bossCyan.ActivateObjectFromPool(bossCyan.bossCyanData.cyanBasicProjectile, aux.position,
                                        Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
        // Each arrow prefab fires one projectile and then goes back to the pool straight away.
        ReturnToPool();
    }

    private void Update()
    {
        if (GameMaster.IsFightingBoss == false)
        {
            ReturnToPool();
        }
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossCyan != null) // Makes sure it doesn't return more than one instance and avoid error when going to the title screen
        {
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }
}
