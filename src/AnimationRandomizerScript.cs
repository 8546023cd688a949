using UnityEngine;

/// <summary>
/// Randomizes the start time of the current animation
/// </summary>
public class AnimationRandomizerScript : MonoBehaviour
{
    [SerializeField]
    private bool randomizeOnEnable = true;
    private Animator anim;
    private bool alreadyRandomized = false;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    
    private void OnEnable()
    {
        // Reset so each enable permits one randomization; repeat calls before the next disable do
        // nothing.
        alreadyRandomized = false;
        if(randomizeOnEnable)
        {
            RandomizeAnimation();
        }
    }
    
    /// <summary>
    /// Gets the current state, and randomizes its normalized start time within the animator component
    /// </summary>
    public void RandomizeAnimation()
    {
        if(!alreadyRandomized)
        {
            alreadyRandomized = true;
            
            var animState = anim.GetCurrentAnimatorStateInfo(0);

            // Replays the same layer-0 state from a random point between 0 and 1 along its loop.
            anim.Play(animState.fullPathHash, -1, Random.Range(0f,1f));
        }
    }
}
