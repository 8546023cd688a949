/*
 * Scythe visual that picks its animation variant from the player's current basic combo on enable.
 * Each time the static shouldActivateGroundImpact flag is raised, it plays the ground impact
 * trigger once and clears the flag. On disable it resets the trigger and clears the sprite.
 */
using UnityEngine;

public class PlayerScythePrefabScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private Player player;

    public static bool shouldActivateGroundImpact;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void OnEnable()
    {
        shouldActivateGroundImpact = false;

        anim.SetInteger("modifier", (int)player.CurrentBasicCombo);
    }

    private void Update()
    {
        if (shouldActivateGroundImpact)
        {
            shouldActivateGroundImpact = false;

            anim.SetTrigger("groundImpactTrigger");
        }
    }

    private void OnDisable()
    {
        anim.ResetTrigger("groundImpactTrigger");
        spriteRenderer.sprite = null;
    }
}
