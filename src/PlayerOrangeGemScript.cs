/*
 * Sets the animator's modifier to 2 minus the orange gem state each frame.
 */
using UnityEngine;

public class PlayerOrangeGemScript: MonoBehaviour
{
    [SerializeField] private Animator anim;

    private void Update()
    {
        anim.SetInteger("modifier", 2 - GameMaster.playerStaticRef.CurrentOrangeGemState);
    }
}
