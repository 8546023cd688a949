/*
 * Shows a fading copy of the red boss's current sprite, then returns itself to the boss's object
 * pool. OnEnable runs before Start on the first activation, so bossRed is already set when Start
 * reads the curve. The alpha curve's last key time sets how long each image lasts; a curve with no
 * keys would throw an index error in Start.
 */
using UnityEngine;

public class BossRedAfterimageScript : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Color startColor;
    private BossRed bossRed;
    private float alpha;

    private float curveTime;

    private float afterImageDuration;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        startColor = spriteRenderer.color;
        afterImageDuration = bossRed.bossRedData.afterImageAlphaCurve.keys[bossRed.bossRedData.afterImageAlphaCurve.keys.Length - 1].time;
    }

    private void OnEnable()
    {
        bossRed = FindObjectOfType<BossRed>();
        curveTime = 0;
        // The sprite is copied on every enable, so each reuse from the pool matches the boss's
        // current frame.
        spriteRenderer.sprite = bossRed.SpriteRenderer.sprite;
    }

    private void Update()
    {
        curveTime += Time.deltaTime;

        alpha = bossRed.bossRedData.afterImageAlphaCurve.Evaluate(curveTime);

        // Start caches the color once, so only the opacity changes from frame to frame.
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(startColor, alpha);

        if(curveTime >= afterImageDuration)
        {
            ReturnToPool();
        }
    }

    private void ReturnToPool()
    {
        // The object is added back to the pool list before it is deactivated and its transform is
        // reset.
        bossRed.gameObjectPoolBossRed.Add(gameObject);
        gameObject.SetActive(false);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 10, 0));
    }

}
