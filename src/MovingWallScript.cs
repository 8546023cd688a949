using UnityEngine;

public class MovingWallScript : MonoBehaviour
{
    private Player player;
    private Rigidbody2D rb;

    private bool isMoving;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The wall moves right at 1 unit/s only while the player is more than 7 units ahead on x,
        // and otherwise stops.
        if (player.rb.transform.position.x > transform.position.x + 7f)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;

            rb.velocity = Vector2.zero;
        }

        if (isMoving)
        {
            rb.velocity = new Vector2(1f, 0f);
        }
    }
}
