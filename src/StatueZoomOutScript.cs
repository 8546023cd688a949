/*
 * Swaps to a zoom-out camera and moves the HUD while the player stands in this trigger, and
 * requests a specific kami comment on each entry.
 */
using UnityEngine;

public class StatueZoomOutScript : MonoBehaviour
{
    private bool zoomOutActive = false;
    private bool playerOnTrigger = false;
    [SerializeField] private FadeTextScript playerInteractionInputTip;
    [SerializeField] private GameObject zoomOutCamera, defaultCamera;
    [SerializeField] private string uniqueKamiCommentString = "CYAN_UNIQUE_KAMI";

    void Update()
    {
        // The trigger callbacks only set a flag and Update acts on changes to it, so each entry or
        // exit switches cameras and moves the HUD once, not every frame.
        if(zoomOutActive == false && playerOnTrigger)
        {
            zoomOutActive = true;
            zoomOutCamera.SetActive(true);
            defaultCamera.SetActive(false);
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
            KamiDialogueManagerScript.instance.SpecificCommentary(uniqueKamiCommentString);
        }
        else if (zoomOutActive && !playerOnTrigger)
        {
            zoomOutActive = false;
            defaultCamera.SetActive(true);
            zoomOutCamera.SetActive(false);
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            playerOnTrigger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            playerOnTrigger = false;
        }
    }
}
