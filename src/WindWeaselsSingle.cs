/*
 * One pooled weasel spawned by WindWeaselsScript. On enable it copies the static healingWeasel
 * flag, sets the animator's heal bool and plays the matching sound. While healing, it follows the
 * player's camera-follow transform each frame at the owner's Y offset. Its HealPlayer,
 * SummonProjectile and ReturnToPool methods route through the owner's methods and object pool.
 */
using UnityEngine;
using FMODUnity;

public class WindWeaselsSingle : MonoBehaviour
{
    private WindWeaselsScript windWeasels;
    [SerializeField] private Transform aux;
    [SerializeField] private Animator anim;
    [SerializeField] private EventReference attackSound;
    [SerializeField] private EventReference healSound;

    public static bool healingWeasel;
    private Vector2 workVector;
    private bool isHealing;

    private void Awake()
    {
        windWeasels = FindObjectOfType<WindWeaselsScript>();
    }

    private void OnEnable()
    {
        // Copied because the owner changes the static flag before later spawns.
        isHealing = healingWeasel;
        anim.SetBool("heal", healingWeasel);
        if (healingWeasel) AudioSingletonScript.Instance.PlayOneShot(healSound, transform.position);
        else AudioSingletonScript.Instance.PlayOneShot(attackSound, transform.position);
    }

    private void Update()
    {
        if (gameObject.activeSelf && isHealing)
        {
            workVector.Set(GameMaster.playerStaticRef.playerCameraFollowTransform.position.x, GameMaster.playerStaticRef.playerCameraFollowTransform.position.y + windWeasels.healingWeaselPlayerOffsetY);
            transform.position = workVector;
        }
    }

    public void HealPlayer() => windWeasels.HealPlayer();

    public void SummonProjectile() => windWeasels.ActivateObjFromPool(windWeasels.projectile, aux.position, Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z));

    public void ReturnToPool()
    {
        windWeasels.objectPool.Add(gameObject);
        gameObject.SetActive(false);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }
}
