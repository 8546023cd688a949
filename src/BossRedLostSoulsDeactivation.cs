/*
 * Fades the arena back from its lost-soul colors over one second once DeactivateLostSouls is
 * called. That call fetches the data and the wall, sky and fog renderers from the first boss,
 * overwriting the public fields. It records the wall and sky colors at that moment and starts the
 * countdown. Update does nothing until then.
 */
using UnityEngine;

public class BossRedLostSoulsDeactivation : MonoBehaviour
{
    public SpriteRenderer arenaWall;
    public SpriteRenderer arenaSky;
    public SpriteRenderer fogMidBack;
    public SpriteRenderer fogBackBack;

    private bool isDeactivatingLostSouls;
    private float lostSoulsDeactivationCounter;

    private Color arenaWallLastColor, arenaSkyLastColor;

    private BossRedData bossRedData;

    private void Update()
    {
        if (isDeactivatingLostSouls)
        {
            // The counter starts at 1 and is used directly as the Lerp factor, so it falls to 0 in
            // one second. For example, after 0.25 s it is 0.75, and the wall is 75% its recorded
            // color and 25% the default.
            lostSoulsDeactivationCounter -= Time.deltaTime;

            var lostSoulsCounter = lostSoulsDeactivationCounter;

            Vector3 tempWorkVector = new Vector3(Mathf.Lerp(bossRedData.arenaWallDefaultColor.r, arenaWallLastColor.r, lostSoulsCounter),
                    Mathf.Lerp(bossRedData.arenaWallDefaultColor.g, arenaWallLastColor.g, lostSoulsCounter),
                    Mathf.Lerp(bossRedData.arenaWallDefaultColor.b, arenaWallLastColor.b, lostSoulsCounter));

            arenaWall.color = new Color(tempWorkVector.x, tempWorkVector.y, tempWorkVector.z);

            tempWorkVector.Set(Mathf.Lerp(bossRedData.arenaSkyDefaultColor.r, arenaSkyLastColor.r, lostSoulsCounter),
                Mathf.Lerp(bossRedData.arenaSkyDefaultColor.g, arenaSkyLastColor.g, lostSoulsCounter),
                Mathf.Lerp(bossRedData.arenaSkyDefaultColor.b, arenaSkyLastColor.b, lostSoulsCounter));

            arenaSky.color = new Color(tempWorkVector.x, tempWorkVector.y, tempWorkVector.z);

            tempWorkVector.Set(Mathf.Lerp(Color.white.r, bossRedData.arenaSkyRedColor.r, lostSoulsCounter),
                        Mathf.Lerp(Color.white.g, bossRedData.arenaSkyRedColor.g, lostSoulsCounter),
                        Mathf.Lerp(Color.white.b, bossRedData.arenaSkyRedColor.b, lostSoulsCounter));

            // Both fogs move from the red sky color toward white by the same factor and keep their
            // own alpha, while the wall and sky are given full alpha.
            fogBackBack.color = new Color(tempWorkVector.x, tempWorkVector.y, tempWorkVector.z, fogBackBack.color.a);

            fogMidBack.color = new Color(tempWorkVector.x, tempWorkVector.y, tempWorkVector.z, fogMidBack.color.a);

            // Mathf.Lerp clamps its factor, so a frame that overshoots below zero lands exactly on
            // the target colors before the fade stops.
            if (lostSoulsDeactivationCounter <= 0)
            {
                isDeactivatingLostSouls = false;
            }
        }
    }

    public void DeactivateLostSouls()
    {
        bossRedData = BossRed.firstBossRed.bossRedData;
        arenaWall = BossRed.firstBossRed.arenaWall;
        arenaSky = BossRed.firstBossRed.arenaSky;
        fogBackBack = BossRed.firstBossRed.fogBackBack;
        fogMidBack = BossRed.firstBossRed.fogMidBack;

        arenaWallLastColor = arenaWall.color;
        arenaSkyLastColor = arenaSky.color;
        lostSoulsDeactivationCounter = 1f;
        isDeactivatingLostSouls = true;
    }
}
