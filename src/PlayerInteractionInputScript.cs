/*
 * Moves this object each frame to yDistanceFromPlayer units above the player found on Awake, and
 * does nothing if no player was found.
 */
using UnityEngine;

public class PlayerInteractionInputScript : MonoBehaviour
{
    [SerializeField] private float yDistanceFromPlayer = 1f;

    private Player player;

    private Vector2 workVector;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        if (player != null && this.gameObject.activeInHierarchy == true)
        {
            workVector.Set(player.transform.position.x, player.transform.position.y + yDistanceFromPlayer);

            this.gameObject.transform.position = workVector;
        }
    }
}
