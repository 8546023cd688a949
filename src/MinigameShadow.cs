using UnityEngine;

/// <summary>
/// The shadow that marks where an NPC's minigame starts: shown once it is available, faded out and
/// switched off when the minigame begins.
/// </summary>
public class MinigameShadow : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private float fadeDuration = 0.5f;

    private float shownAlpha;
    private float fadeStartTime;
    private bool isFading;

    private void Awake()
    {
        shownAlpha = spriteRenderer.color.a;
    }

    public void Activate()
    {
        isFading = false;
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, shownAlpha);
        gameObject.SetActive(true);
    }

    public void FadeShadow()
    {
        isFading = true;
        fadeStartTime = Time.time;
    }

    private void Update()
    {
        if (isFading)
        {
            float fadeProgress = Mathf.InverseLerp(fadeStartTime, fadeStartTime + fadeDuration, Time.time);
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, Mathf.Lerp(shownAlpha, 0f, fadeProgress));

            if (fadeProgress >= 1f)
            {
                isFading = false;
                gameObject.SetActive(false);
            }
        }
    }
}
