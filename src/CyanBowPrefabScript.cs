using DG.Tweening;
using UnityEngine;

public class CyanBowPrefabScript : MonoBehaviour // Script for the prefab with the bow sprite for one of this boss's attacks
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private BossCyan bossCyan;

    /// <summary>
    /// Static, so it is shared by every bow; the caller must set it before enabling the bow, since
    /// it is read only in OnEnable.
    /// </summary>
    public static bool shootingDown;                              

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        // Updates animation boolean based on a static that another script sets before calling this prefab
        if (shootingDown)
        {
            anim.SetBool("down", true);
        }
        else
        {
            anim.SetBool("down", false);
        }
    }

    private void Update()
    {
        if(GameMaster.IsFightingBoss == false)
        {
            ReturnToPool();
        }
    }

    private void ReturnToPool()
    {
        // To avoid returning more than one instance and avoid an error when going to the title screen
        if (gameObject.activeSelf && bossCyan != null)
        {
            // Clearing the sprite keeps a reused bow from showing its last frame before its
            // animator updates.
            spriteRenderer.sprite = null;
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }
}
