/*
 * Sets the bow animator's modifier from PlayerBowState.bowState on enable and clears the sprite on
 * disable, so a reused object shows no old frame.
 */
using UnityEngine;

public class PlayerBowPrefabScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private void OnEnable()
    {
        anim.SetInteger("modifier", (int)PlayerBowState.bowState);
    }

    private void OnDisable()
    {
        spriteRenderer.sprite = null;
    }
}
