/*
 * A pooled afterimage slides along the negative X of its facing and fades out over the same
 * duration, then returns to the pool. The tween and the fade both start from OnEnable, so every
 * reuse restarts them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class BossBluePhantomCutsAfterimage : MonoBehaviour {

    [SerializeField] private SpriteRenderer spriteRenderer;
    private BossBlue bossBlue;
    private Tween currentTween;
    private float startTime;
    private float startAlpha;
    void Awake() {
        bossBlue = FindObjectOfType<BossBlue>();
        startAlpha = spriteRenderer.color.a;
    }

    private void OnEnable() {
        startTime = Time.time;

        // Kills any leftover tween before starting a new one, so two moves never overlap.
        if (currentTween != null) currentTween.Kill();
        currentTween = transform.DOMoveX(transform.position.x + bossBlue.bossBlueData.phantomCutsAfterimageTweenDistance * transform.right.x * -1, bossBlue.bossBlueData.phantomCutsAfterimageTweenDuration)
            .SetEase(Ease.OutCirc).OnComplete(() => { currentTween = null; ReturnToPool(); });
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, startAlpha);
    }

    private void Update() {
        // The reversed InverseLerp maps Time.time from 1 at start to 0 at the end, clamped.
        // Halfway through, the alpha is half of startAlpha.
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 
            Mathf.Lerp(0, startAlpha, Mathf.InverseLerp(startTime + bossBlue.bossBlueData.phantomCutsAfterimageTweenDuration, 
            startTime, Time.time)));
    }

    private void ReturnToPool() {
            bossBlue.ReturnObjectToPool(this.gameObject);
    }

    /// <summary>
    /// Kills the tween if the object is disabled early, so its completion cannot return the object
    /// to the pool twice.
    /// </summary>
    private void OnDisable() {
        if (currentTween != null) {
            currentTween.Kill();
            currentTween = null;
        }
    }
}
