/*
 * Opens the purple arena door once, when something enters its trigger while the purple kami is
 * undefeated. Opening swaps one blocker for a set of others and plays a sound.
 */
using UnityEngine;

public class PurpleArenaDoorScript : MonoBehaviour
{
    [SerializeField]
    private Collider2D doorTrigger;
    [SerializeField]
    private GameObject blockToDeactivate;
    [SerializeField]
    private GameObject[] blocksToActivate;
    [SerializeField]
    private Animator doorAnimator;
    [SerializeField]
    private FMODUnity.EventReference doorOpenSound;
    private bool doorsOpen = false;

    private void Awake()
    {
        doorsOpen = false;
    }
    void OnEnable()
    {
        // This keeps the animator in step with the stored state each time the object is
        // re-enabled.
        doorAnimator.SetBool("open", doorsOpen);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.PURPLE))
        {
            // The active blocker works as a one-time guard: after it is hidden, later entries do
            // nothing.
            if(blockToDeactivate.activeSelf)
            {
                doorsOpen = true;
                doorAnimator.SetBool("open", doorsOpen);
                blockToDeactivate.SetActive(false);
                AudioSingletonScript.Instance.PlayOneShot(doorOpenSound, transform.position);

                for (int i = 0; i < blocksToActivate.Length; i++)
                {
                    blocksToActivate[i].SetActive(true);
                }
            }
        }
    }

    
}
