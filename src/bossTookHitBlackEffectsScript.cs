/*
 * Pushes a pooled hit-effect piece along its facing each physics step, and resets it to its
 * first-enable pose whenever it is disabled; the main piece also resets and recycles its parent
 * into the player's pool.
 */
using UnityEngine;

public class bossTookHitBlackEffectsScript : MonoBehaviour
{
    [SerializeField] private bool isMain;
    [SerializeField] private float speed;

    private Rigidbody2D rb;
    private Vector3 startPosition;
    private Quaternion startRotation;

    private Vector3 parentStartPosition;
    private Quaternion parentStartRotation;
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }
    private bool firstActivation = true;
    private void OnEnable()
    {
        // The pose is captured only once, so every later disable restores the original spawn pose
        // rather than the last one.
        if (firstActivation)
        {
            // Store the original position and rotation once, before any gameplay movement.
            startPosition = transform.position;
            startRotation = transform.rotation;

            if (isMain)
            {
                parentStartPosition = transform.parent.position;
                parentStartRotation = transform.parent.rotation;
            }

            firstActivation = false; // Prevent future calls
        }
    }

    private void OnDisable()
    {
        // Restore parent first (if applicable), then child
        if (isMain)
        {
            // Moving the parent after the child would drag the child off its stored world pose.
            transform.parent.SetPositionAndRotation(parentStartPosition, parentStartRotation);
        }
        transform.SetPositionAndRotation(startPosition, startRotation);
    }

    void FixedUpdate()
    {
        // The direction is re-read every step, so rotating the object steers it.
        rb.velocity = transform.right * speed;
    }
    private void DestroyIfMain()
    {
        
        if (isMain)
        {
            ReturnToPool();
        }
    }
    public void ReturnToPool()
    {
        Player player = FindObjectOfType<Player>();
        // Deactivating the parent also disables this object, which runs OnDisable and resets the
        // poses.
        player.gameObjectPoolPlayer.Add(transform.parent.gameObject);
        transform.parent.gameObject.SetActive(false);
    }
}
