/*
 * Optionally delays a mark's appearance and then flashes it white. If shouldFlash is set when
 * enabled, the sprite stays hidden for delayToStart seconds, then appears while its added colour
 * fades along flashCurve read backwards.
 */
using UnityEngine;

public class TanukiMarkScript : MonoBehaviour
{
    [SerializeField] private float delayToStart;
    public bool shouldFlash;

    [SerializeField] private SpriteRenderer spriteRenderer;

    [SerializeField] private AnimationCurve flashCurve;
    private float curveTime;

    private float startTime;
    private Material mat;

    void OnEnable()
    {
        if (shouldFlash)
        {
            spriteRenderer.enabled = false;

            startTime = Time.time;

            // The material copy keeps these shader values on this mark only, not on other
            // renderers that share the material.
            mat = Instantiate(spriteRenderer.material);
            spriteRenderer.material = mat;

            mat.SetColor("_AddedColor", Color.white);
            mat.SetFloat("_AddedColorFade", 0f);
        }
        else
        {
            spriteRenderer.enabled = true;
        }        
    }

    private void Update()
    {
        if (shouldFlash && Time.time >= startTime + delayToStart)
        {
            spriteRenderer.enabled = true;

            shouldFlash = false;
            // Counting down from the last key's time means the curve is sampled from its end back
            // to its start.
            curveTime = flashCurve.keys[flashCurve.keys.Length - 1].time;
        }

        // curveTime becomes positive only on the shouldFlash path, which is also the only path
        // that assigns mat.
        if (curveTime > 0)
        {
            curveTime -= Time.deltaTime;

            mat.SetFloat("_AddedColorFade", flashCurve.Evaluate(curveTime));
        }
    }
}
