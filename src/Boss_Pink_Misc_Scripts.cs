/*
 * Holds two helpers for the pink boss's effects. PinkBarFireScript slides a fire marker along a
 * fill bar each LateUpdate and, once the fill falls to a threshold, starts fading its text one
 * time. PinkVfxObjScript shows the one child effect whose index equals a static state, which must
 * be set before the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinkBarFireScript : MonoBehaviour
{
    [SerializeField] Image image;
    Vector3 workVector;

    [SerializeField] Transform min;
    [SerializeField] Transform max;
    [SerializeField] FadeTextScript fadeTextScript;

    [SerializeField] float fillValueToFadeFire = .01f;
    bool isFading;

    float startZ;

    private void OnEnable()
    {
        startZ = transform.position.z; //This because Z might've been a bit wrong earlier apparently
        isFading = false;
    }

    private void LateUpdate()
    {
        // isFading keeps the fade from restarting each frame; without a FadeTextScript nothing
        // fades and the check repeats.
        if (!isFading && image.fillAmount <= fillValueToFadeFire)
        {
            if (fadeTextScript != null)
            {
                isFading = true;
                fadeTextScript.SetIsRegressingToTrue(true, true);
            }
        }

        // The x position follows the fill: a fill of 0.5 puts the fire halfway between min and
        // max, and 0 puts it at min.
        workVector.Set(Mathf.Lerp(min.position.x, max.position.x, image.fillAmount), transform.position.y, transform.position.z);
        transform.position = workVector;
    }
}

public class PinkVfxObjScript : MonoBehaviour
{
    [SerializeField] GameObject[] vfxObjs;
    public static int pinkVfxState;

    private void OnEnable()
    {
        for (int i = 0; i < vfxObjs.Length; i++)
        {
            // Only the child at the pinkVfxState index is enabled; an index outside the array
            // enables nothing. OnDisable turns every child off so the next use starts clean.
            if (i == pinkVfxState)
            {
                vfxObjs[i].SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < vfxObjs.Length; i++)
        {
            vfxObjs[i].SetActive(false);
        }
    }
}
