/*
 * Pooled yellow dash orb. Enabling it turns its black particles on and clears any pending animator
 * trigger. SetDashObjTrigger plays the animation and draws the sun sprite in front of the player.
 * ReturnToPool hands the object back to the player's pool.
 */
using UnityEngine;

public class PlayerYellowOrbScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject blackParticlesObj;

    [SerializeField] private SpriteRenderer yellowSunSprite;

    private void OnEnable()
    {
        blackParticlesObj.SetActive(true);

        anim.ResetTrigger("trigger");
    }

    public void SetDashObjTrigger()
    {
        anim.SetTrigger("trigger");

        // Puts the sun sprite on the player's sorting layer, one order above the player sprite, so
        // it draws in front.
        yellowSunSprite.sortingLayerName = GameMaster.playerStaticRef.playerSpriteRenderer.sortingLayerName;
        yellowSunSprite.sortingOrder = GameMaster.playerStaticRef.playerSpriteRenderer.sortingOrder + 1;
    }

    public void DisableBlackParticles()
    {
        blackParticlesObj.SetActive(false);
    }

    void ReturnToPool()
    {
        // Does nothing once the object is inactive.
        if(gameObject != null && gameObject.activeSelf == true)
        {
            GameMaster.playerStaticRef.ReturnObjectToPool(gameObject);
        }
    }
}
