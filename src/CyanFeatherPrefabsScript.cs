using DG.Tweening;
using UnityEngine;

public class CyanFeatherPrefabsScript : MonoBehaviour // Script for a prefab of feathers that spawn in 3rd phase (4th boss attack) in a circle formation 
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private BossCyan bossCyan;

    /// <summary>
    /// Static, shared by all feathers; it must be set before enabling, because it is read only in
    /// OnEnable.
    /// </summary>
    public static bool teleport;                             // Static bool to tell this script which animation play depending on where it comes from

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        if (teleport == true)
        {
            anim.SetBool("teleport", true);
        }
        else
        {
            anim.SetBool("teleport", false);
        }
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossCyan != null) // To avoid returning more than one instance and avoid an error when going to the title screen
        {
            spriteRenderer.sprite = null;
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    } 
}
