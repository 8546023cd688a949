/*
 * Pooled rock that returns itself to the orange boss's pool list through ReturnToPool. That method
 * clears its sprite, deactivates it and resets its transform.
 */
using UnityEngine;

public class OrangeRockObjScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private BossOrange bossOrange;

    private void Awake()
    {
        bossOrange = FindObjectOfType<BossOrange>();
    }

    private void ReturnToPool()
    {
        // The activeSelf check stops a second call from adding the same object to the pool list
        // twice.
        if (gameObject.activeSelf)
        {
            spriteRenderer.sprite = null;
            bossOrange.gameObjectPoolBossOrange.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }
}
