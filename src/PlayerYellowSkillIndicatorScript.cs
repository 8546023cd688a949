/*
 * Keeps the Yellow skill indicator on the player and in sync with two flags set from outside. The
 * ready flag is copied to the animator only when it changes, and the explode flag fires the
 * trigger once and clears itself.
 */
using UnityEngine;

public class PlayerYellowSkillIndicatorScript : MonoBehaviour
{   
    [SerializeField]
    private Animator anim;

    public bool yellowSkillIsReady;
    public bool yellowSkillExplode;

    private bool readyState;

    private Vector3 workVector;

    /// <summary>
    /// Points to whichever indicator ran Awake last.
    /// </summary>
    public static PlayerYellowSkillIndicatorScript instance;
    private void Awake()
    {
        instance = this;

        yellowSkillIsReady = false;
        yellowSkillExplode = false;
    }

    private void OnEnable()
    {
        // Reapplies the cached ready state so the animator matches it after the object is
        // reactivated.
        anim.SetBool("ready", readyState);
    }

    // Update is called once per frame
    void Update()
    {
        if (yellowSkillExplode)
        {   
            yellowSkillExplode = false;
            anim.SetTrigger("explode");       
        }

        if (yellowSkillIsReady != readyState)
        {
            readyState = yellowSkillIsReady;
            anim.SetBool("ready", readyState);
        }

        // Follows the player's virtual position on X and Y only when it has moved more than 0.01,
        // and keeps the indicator's own Z.
        if (Vector2.Distance(transform.position, GameMaster.playerStaticRef.playerPositionVirtual.position) > 0.01f)
        {
            workVector.Set(GameMaster.playerStaticRef.playerPositionVirtual.position.x, GameMaster.playerStaticRef.playerPositionVirtual.position.y, transform.position.z);
            transform.position = workVector;
        }
    }
}
