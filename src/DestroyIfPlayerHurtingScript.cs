/*
 * Returns this object to the player's pool on the first frame the player's state machine is in its
 * hurt state, deactivating it and zeroing its transform; the destroying flag, cleared on every
 * enable, limits that to once per activation.
 */
using UnityEngine;

public class DestroyIfPlayerHurtingScript : MonoBehaviour
{
    private Player player;
    private bool destroying;
    
    void Awake()
    {
        destroying = false;
        player = FindObjectOfType<Player>();
    }

    void OnEnable()
    {
        destroying = false;
    }

    void Update()
    {
        if (!destroying && player.StateMachine.CurrentState == player.HurtState)
        {
            destroying = true;
            ReturnToPool();
        }
    }

    private void DestroyThisIfPossible()
    {
        if (gameObject != null) GameObject.Destroy(gameObject);
    }

    private void ReturnToPool()
    {
        player.gameObjectPoolPlayer.Add(gameObject);
        gameObject.SetActive(false);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }
}
