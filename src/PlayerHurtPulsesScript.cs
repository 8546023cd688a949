/*
 * Pooled hurt pulse that shows extra particles when the static twoPlusDamage flag is set, and
 * returns itself to the player's pool once timeToReturnToPool seconds have passed since it was
 * enabled.
 */
using UnityEngine;

public class PlayerHurtPulsesScript : MonoBehaviour
{
    [SerializeField] private float timeToReturnToPool;

    public static bool twoPlusDamage;
    [SerializeField] private GameObject twoPlusDamageParticles;

    private Player player;

    private float startTime;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void OnEnable()
    {
        startTime = Time.time;

        // The flag is read only here, so it must be set before the object is activated.
        twoPlusDamageParticles.SetActive(twoPlusDamage);
    }

    private void Update()
    {
        if (this.gameObject.activeSelf && Time.time >= startTime + timeToReturnToPool)
            ReturnToPool();
    }

    public void ReturnToPool()
    {
        if (this.gameObject != null && player != null)
        {
            player.gameObjectPoolPlayer.Add(this.gameObject);
            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            this.gameObject.SetActive(false);
        }
    }
}
