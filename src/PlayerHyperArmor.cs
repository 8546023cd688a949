/*
 * Pooled hyper-armor effect. On enable it copies the player's current sprite and pose into an
 * afterimage and detaches it. Over the configured afterimage duration, it scales the afterimage
 * from the start scale to the end scale and fades its alpha to zero. After timeToReturnToPool
 * seconds it reattaches the afterimage and goes back to the player's pool.
 */
using UnityEngine;

public class PlayerHyperArmor : MonoBehaviour
{
    [SerializeField] private float timeToReturnToPool = 3f;
    [SerializeField] private SpriteRenderer afterimage;

    private float curveTime;

    private float startTime;

    private void OnEnable()
    {
        curveTime = GameMaster.playerStaticRef.playerData.playerSlamData.hyperArmorAfterimageDuration;

        // Unparenting keeps the afterimage at the captured world pose whatever this object's
        // transform does; ReturnToPool parents it back.
        afterimage.transform.parent = null;
        afterimage.sprite = GameMaster.playerStaticRef.playerSpriteRenderer.sprite;
        afterimage.transform.SetPositionAndRotation(GameMaster.playerStaticRef.playerSpriteRenderer.transform.position, GameMaster.playerStaticRef.playerSpriteRenderer.transform.rotation);

        startTime = Time.time;
    }

    private void Update()
    {
        if (Time.time >= startTime + timeToReturnToPool)
        {
            ReturnToPool();
            return;
        }

        if (curveTime > 0f)
        {
            curveTime -= Time.deltaTime;

            // Progress goes from 0 to 1 as curveTime counts down. For example, with a duration of
            // 0.5 and 0.125 left, progress is 0.75, so the scale is three quarters of the way to
            // the end value and alpha is a quarter of the start.
            float workFloat = Mathf.InverseLerp(GameMaster.playerStaticRef.playerData.playerSlamData.hyperArmorAfterimageDuration, 0f, curveTime);

            float workFloat2 = Mathf.Lerp(GameMaster.playerStaticRef.playerData.playerSlamData.hyperArmorStartAndEndScale.x, GameMaster.playerStaticRef.playerData.playerSlamData.hyperArmorStartAndEndScale.y, workFloat);

            afterimage.transform.localScale = new Vector3(workFloat2, workFloat2, afterimage.transform.localScale.z);

            afterimage.color = GameMaster.ReturnColorWithTargetOpacity(afterimage.color, (Mathf.Lerp(GameMaster.playerStaticRef.playerData.playerSlamData.hyperArmorAfterimageStartAlpha, 0f, workFloat)));
        }
    }

    private void ReturnToPool()
    {
        if (this.gameObject != null && GameMaster.playerStaticRef != null)
        {
            afterimage.transform.parent = transform;
            GameMaster.playerStaticRef.gameObjectPoolPlayer.Add(this.gameObject);
            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            this.gameObject.SetActive(false);
        }
    }
}
