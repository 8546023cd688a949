/*
 * Animates and applies the seismic impact. On enable, each sprite renderer is randomly given one
 * of three timing waves, one of three sprite sequences and a random tilt. Three Invoke chains
 * start the waves at 0, secondWaveDelay and thirdWaveDelay. Each chain steps its frame index
 * forward to the last frame, holds it for finalSpriteHoldTime, then steps back and finally clears
 * the sprites. The trigger damages characters while overlapping, and the player only until one hit
 * lands.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBrownSeismicHitScript : MonoBehaviour
{
    [SerializeField] GameObject particles;
    [SerializeField] Collider2D hitbox;
    [SerializeField] SpriteRenderer[] spriteRenderers;

    [SerializeField] Sprite[] animationSprites1;
    [SerializeField] Sprite[] animationSprites2;
    [SerializeField] Sprite[] animationSprites3;

    [SerializeField] private float delayBetweenSprites = 0.07f;
    [SerializeField] private float finalSpriteHoldTime = 0.5f;
    [SerializeField] private float secondWaveDelay = 0.05f;
    [SerializeField] private float thirdWaveDelay = 0.1f;
    [SerializeField] float maxAngleVariation = 10;

    BossBrown bossBrown;

    /// <summary>
    /// True while the player can still be hit by this activation. It is reset on each enable.
    /// </summary>
    bool newAttack;

    /// <summary>
    /// One wave number from 0 to 2 for each renderer, matched to the renderers by index.
    /// </summary>
    List<int> timingVariationList = new List<int>();
    /// <summary>
    /// Which of the three sprite arrays each renderer shows, from 0 to 2.
    /// </summary>
    List<int> animationVariationList = new List<int>();

    /// <summary>
    /// One frame index per wave. The index of wave n is also used for renderers that drew another
    /// sprite array, so all three arrays need at least as many frames as the array that drives each
    /// wave.
    /// </summary>
    int currentAnimationIndex1;
    int currentAnimationIndex2;
    int currentAnimationIndex3;

    /// <summary>
    /// True once a wave has reached its last frame and is stepping back.
    /// </summary>
    bool isRegressing1;
    bool isRegressing2;
    bool isRegressing3;

    /// <summary>
    /// Turning off the particles here pairs with turning them on at every enable.
    /// </summary>
    void OnDisable()
    {
        particles.SetActive(false);
    }

    void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnEnable()
    {
        newAttack = true;

        particles.SetActive(true);

        currentAnimationIndex1 = 0;
        currentAnimationIndex2 = 0;
        currentAnimationIndex3 = 0;

        isRegressing1 = false;
        isRegressing2 = false;
        isRegressing3 = false;

        timingVariationList.Clear();

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            timingVariationList.Add(Random.Range(0, 3));

            // Renderers start blank until their wave reaches them.
            spriteRenderers[i].sprite = null;

            // Each renderer gets a random z tilt within ±maxAngleVariation.
            spriteRenderers[i].transform.rotation = Quaternion.Euler(0, 0, Random.Range(-maxAngleVariation, maxAngleVariation));
        }

        animationVariationList.Clear();

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            animationVariationList.Add(Random.Range(0, 3));
        }

        // Wave 0 starts at once. The other two start after a delay through Invoke by name.
        ChangeSpritesTiming1();

        Invoke("ChangeSpritesTiming2", secondWaveDelay);

        Invoke("ChangeSpritesTiming3", thirdWaveDelay);
    }

    /// <summary>
    /// Trace for 3 frames: show 0, 1, 2, then step to 1 and wait finalSpriteHoldTime. Then show 1,
    /// 0, then clear at -1 and stop at -2.
    /// </summary>
    public void ChangeSpritesTiming1()
    {
        ChangeSpritesGenericMethod(0);

        if (!isRegressing1)
        {
            if (currentAnimationIndex1 < animationSprites1.Length - 1)
            {
                currentAnimationIndex1++;

                Invoke("ChangeSpritesTiming1", delayBetweenSprites);
            }
            else
            {
                currentAnimationIndex1--;   // Prevents it from changing prematurely

                isRegressing1 = true;

                Invoke("ChangeSpritesTiming1", finalSpriteHoldTime);
            }
        }
        else
        {
            currentAnimationIndex1--;

            // The chain continues at -1 so one more call clears the sprites. At -2 it stops.
            if (currentAnimationIndex1 >= -1)
            {
                Invoke("ChangeSpritesTiming1", delayBetweenSprites);
            }
        }
    }

    /// <summary>
    /// Same pattern as wave 1, driven by the length of animationSprites2.
    /// </summary>
    public void ChangeSpritesTiming2()
    {
        ChangeSpritesGenericMethod(1);

        if (!isRegressing2)
        {
            if (currentAnimationIndex2 < animationSprites2.Length - 1)
            {
                currentAnimationIndex2++;

                Invoke("ChangeSpritesTiming2", delayBetweenSprites);
            }
            else
            {
                currentAnimationIndex2--;   // Prevents it from changing prematurely

                isRegressing2 = true;

                Invoke("ChangeSpritesTiming2", finalSpriteHoldTime);
            }
        }
        else
        {
            currentAnimationIndex2--;

            if (currentAnimationIndex2 >= -1)
            {
                Invoke("ChangeSpritesTiming2", delayBetweenSprites);
            }
        }
    }

    /// <summary>
    /// Same pattern as wave 1, driven by the length of animationSprites3.
    /// </summary>
    public void ChangeSpritesTiming3()
    {
        ChangeSpritesGenericMethod(2);

        if (!isRegressing3)
        {
            if (currentAnimationIndex3 < animationSprites3.Length - 1)
            {
                currentAnimationIndex3++;

                Invoke("ChangeSpritesTiming3", delayBetweenSprites);
            }
            else
            {
                currentAnimationIndex3--;   // Prevents it from changing prematurely

                isRegressing3 = true;

                Invoke("ChangeSpritesTiming3", finalSpriteHoldTime);
            }
        }
        else
        {
            currentAnimationIndex3--;

            if (currentAnimationIndex3 >= -1)
            {
                Invoke("ChangeSpritesTiming3", delayBetweenSprites);
            }
        }
    }

    /// <summary>
    /// Called with the wave number. Only renderers assigned to that wave are touched.
    /// </summary>
    void ChangeSpritesGenericMethod(int index)
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (timingVariationList[i] == index)
            {
                int currentAnimationIndex;

                if (index == 0)
                {
                    currentAnimationIndex = currentAnimationIndex1;
                }
                else if (index == 1)
                {
                    currentAnimationIndex = currentAnimationIndex2;
                }
                else
                {
                    currentAnimationIndex = currentAnimationIndex3;
                }

                // A negative index means the wave has finished stepping back, so the sprite is
                // cleared.
                if (currentAnimationIndex >= 0)
                {
                    if (animationVariationList[i] == 0)
                    {
                        spriteRenderers[i].sprite = animationSprites1[currentAnimationIndex];
                    }
                    else if (animationVariationList[i] == 1)
                    {
                        spriteRenderers[i].sprite = animationSprites2[currentAnimationIndex];
                    }
                    else
                    {
                        spriteRenderers[i].sprite = animationSprites3[currentAnimationIndex];
                    }
                }
                else
                {
                    spriteRenderers[i].sprite = null;
                }
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageable != null)
        {
            if (!collision.CompareTag("PlayerTag") || newAttack)
            {
                damageable.TakeHit(bossBrown.bossBrownData.seismicImpactDamage, 3, HitEffectsScript.HitEffect.None, hitbox);

                // The flag is cleared only once a hit actually registers, so a contact that did no
                // damage is retried on the next stay.
                if (collision.CompareTag("PlayerTag") && damageable.HasTakenHit)
                {
                    newAttack = false;
                }
            }
        }
    }
}
