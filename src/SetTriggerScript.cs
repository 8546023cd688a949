/*
 * Sets or clears the "trigger" parameter on this object's Animator, doing nothing when no Animator
 * is attached.
 */
using UnityEngine;

public class SetTriggerScript : MonoBehaviour
{

    private Animator anim;

    void Awake()
    {
        // Looked up once here and null when absent, which both public methods check.
        anim = GetComponent<Animator>();
    }

    public void SetTrigger()
    {
        if (anim != null)
        {
            anim.SetTrigger("trigger");
        }
    }

    public void ResetTrigger()
    {
        if (anim != null)
        {
            anim.ResetTrigger("trigger");
        }
    }

}
