/*
 * Shows the player's shield crack sprite from the shared static shieldCrackState: -1 hides the
 * sprite, and any other value is passed each frame to the animator's modifier integer.
 */
using UnityEngine;

public class PlayerShieldCrackVfxScript : MonoBehaviour
{
    public static int shieldCrackState;

    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private void Update()
    {
        if(shieldCrackState == -1)
        {
            spriteRenderer.enabled = false;
            return;
        }

        spriteRenderer.enabled = true;

        anim.SetInteger("modifier", shieldCrackState);

    }
}
