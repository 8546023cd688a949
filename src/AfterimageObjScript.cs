/*
 * Leaves a fading trail of sprite copies behind a source renderer by cycling through a fixed set
 * of renderers as a ring buffer. SpawnAfterimage copies the source's sprite, flip, rotation and
 * alpha into the next slot and detaches it. Update then advances each active slot's own curve time
 * and scales that slot's captured starting alpha by the fade curve. Both lists hold one entry per
 * renderer and must be filled by Start or UpdateTargetSpriteRenderer before any spawn, which needs
 * a source assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class AfterimageObjScript : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRendererToCopy;
    [SerializeField] private float delayBetweenImages = 0.05f;
    public bool spawnImagesAutomatically = false;

    [SerializeField] private SpriteRenderer[] spriteRenderers;

    [SerializeField] private AnimationCurve imageFadeCurve;
    /// <summary>
    /// Seconds since each slot was last spawned, indexed like spriteRenderers.
    /// </summary>
    private List<float> imagesCurveTimes = new List<float>();
    /// <summary>
    /// Source alpha captured when each slot spawns; Update multiplies it by the curve, so a
    /// half-faded source leaves fainter copies.
    /// </summary>
    private List<float> imagesStartingAlphas = new List<float>();

    [SerializeField] public Color afterimageColor;

    private float lastImageTime;

    /// <summary>
    /// Starts at 0 and is advanced before use, so with three renderers the first spawn fills slot
    /// 1, then 2, then 0.
    /// </summary>
    private int currentImageIndex;

    void Start()
    {
        // Without a source the lists stay empty until UpdateTargetSpriteRenderer rebuilds them.
        if (spriteRendererToCopy != null)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                imagesCurveTimes.Add(0f);
                imagesStartingAlphas.Add(spriteRendererToCopy.color.a);
            }
        }
    }

    //Made for when the boss does invincibility and the original sprite render is inactive
    public void UpdateTargetSpriteRenderer(SpriteRenderer spriteRenderer)
    {
        this.spriteRendererToCopy = spriteRenderer; //Update Reference

        //Clear and Rebuild lists from scratch
        imagesStartingAlphas.Clear();
        imagesCurveTimes.Clear();
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            imagesCurveTimes.Add(0f);
            imagesStartingAlphas.Add(spriteRendererToCopy.color.a);
        }
    }

    void Update()
    {
        if (spriteRendererToCopy != null)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                // Slots are never switched off here; a copy keeps the curve's last value until it
                // is reused or OnDisable runs.
                if (spriteRenderers[i].gameObject.activeSelf)
                {
                    imagesCurveTimes[i] += Time.deltaTime;
                    // The renderer's own color is passed, so only opacity changes. Example:
                    // starting alpha 0.8 and a curve value of 0.5 at the slot's time give 0.4.
                    spriteRenderers[i].color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderers[i].color, imagesStartingAlphas[i] * imageFadeCurve.Evaluate(imagesCurveTimes[i]));
                }
            }
        }

        if (spawnImagesAutomatically)
        {
            // At most one spawn per frame; with a 0.05 delay that is about twenty per second when
            // the frame rate allows.
            if (Time.time >= lastImageTime + delayBetweenImages)
            {
                SpawnAfterimage();
            }
        }
    }

    void OnDisable()
    {
        // Copies are unparented when spawned, so disabling this object would not hide them without
        // this loop.
        if (spriteRenderers != null)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                if (spriteRenderers[i] != null)
                {
                    spriteRenderers[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void UpdateNextImageIndex()
    {
        if (currentImageIndex >= spriteRenderers.Length - 1)
        {
            currentImageIndex = 0;
        }
        else
        {
            currentImageIndex++;
        }
    }

    public void SpawnAfterimage()
    {
        lastImageTime = Time.time;

        UpdateNextImageIndex();
        imagesCurveTimes[currentImageIndex] = 0f;
        spriteRenderers[currentImageIndex].transform.SetPositionAndRotation(transform.position, spriteRendererToCopy.transform.rotation);
        spriteRenderers[currentImageIndex].flipX = spriteRendererToCopy.flipX;
        spriteRenderers[currentImageIndex].color = GameMaster.ReturnColorWithTargetOpacity(afterimageColor, imageFadeCurve.Evaluate(0f));
        spriteRenderers[currentImageIndex].sprite = spriteRendererToCopy.sprite;
        spriteRenderers[currentImageIndex].gameObject.SetActive(true);
        // Detaching keeps the copy where it was spawned while this object moves on.
        spriteRenderers[currentImageIndex].transform.parent = null;
        // Each slot draws behind the source and higher slots further back: source order 5 and slot
        // 2 give -8.
        spriteRenderers[currentImageIndex].sortingOrder = spriteRendererToCopy.sortingOrder - currentImageIndex - 11;
        imagesStartingAlphas[currentImageIndex] = spriteRendererToCopy.color.a;
    }
}
