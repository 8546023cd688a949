/*
 * Shows a pooled, fading copy of the player's current sprite. Each enable copies the player's
 * sprite through BossBrown and sets the opacity to the curve's value at time 0. Once StartToFade
 * is called, Update moves along the curve by frame time, applies that opacity, and returns the
 * object to BossBrown's pool when it reaches 0.01 or less.
 */
using UnityEngine;

public class BossBrownDiveAfterimage : MonoBehaviour
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private SpriteRenderer spriteRenderer;

    [SerializeField] private Color startingColor;

    private float curveTime;

    private bool isFading;

    private float currentAlpha;

    private BossBrown bossBrown;

    private void Awake()
    {
        // OnEnable reads bossBrown.Player right away, so a BossBrown must exist in the scene when
        // this object wakes.
        bossBrown = FindObjectOfType<BossBrown>();
    }

    private void OnEnable()
    {
        isFading = false;

        spriteRenderer.sprite = bossBrown.Player.playerSpriteRenderer.sprite;
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(startingColor, curve.Evaluate(0f));
    }

    private void Update()
    {
        if (isFading)
        {
            curveTime += Time.deltaTime;
            currentAlpha = curve.Evaluate(curveTime);

            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, currentAlpha);

            // A curve that never drops to 0.01 keeps the object active and out of the pool.
            if (currentAlpha <= 0.01f)
            { 
                ReturnToPool();
            }
        } 
    }

    public void StartToFade()
    {
        curveTime = 0;
        isFading = true;
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf)
        {
            bossBrown.ReturnObjectToPool(this.gameObject);
        }
    }
}
