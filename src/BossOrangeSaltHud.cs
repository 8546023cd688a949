/*
 * Shrinks a ring image from ringStartSize to ringFinalSize at ringRetractSpeed per second while
 * raising its opacity, then hides it once the ring reaches the final size. OnEnable resets the
 * scale and re-shows the ring, so each activation replays the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossOrangeSaltHud : MonoBehaviour
{
    [SerializeField] private Image retractingRing;
    [SerializeField] private float ringStartSize = 40;
    [SerializeField] private float ringFinalSize;
    [SerializeField] private float ringRetractSpeed = 10;

    private float currentRingScale;

    public static Material staticMaterial;

    private void OnEnable()
    {
        // Ring
        currentRingScale = ringStartSize;
        retractingRing.transform.localScale = Vector3.one * currentRingScale;
        retractingRing.gameObject.SetActive(true);
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (currentRingScale > ringFinalSize)
        {
            // Clamping stops the scale from undershooting ringFinalSize on a large frame step.
            currentRingScale = Mathf.Clamp(currentRingScale - Time.deltaTime * ringRetractSpeed, ringFinalSize, ringStartSize);
            retractingRing.transform.localScale = Vector3.one * currentRingScale;
            // Opacity rises from 0 at the start size to 1 at the final size. For example, with
            // start 40, final 0 and scale 30, it gives 0.25.
            retractingRing.color = GameMaster.ReturnColorWithTargetOpacity(retractingRing.color, Mathf.InverseLerp(ringStartSize, ringFinalSize, currentRingScale));
        }

        else retractingRing.gameObject.SetActive(false);
    }
}
