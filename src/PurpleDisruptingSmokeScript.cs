/*
 * Plays a punch sound on each enable and pushes the player once per spawn, stunning them and
 * knocking them toward x = 0.
 */
using UnityEngine;

public class PurpleDisruptingSmokeScript : MonoBehaviour
{
    private bool alreadyPushed;

    private void OnEnable()
    {
        alreadyPushed = false;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleElephantGun_Punch, transform.position);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // alreadyPushed is set before the push, so later frames of the same contact are skipped.
        if (!alreadyPushed && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && BossPurple.mainBossPurple.Player.CanTakeHit)
        {
            alreadyPushed = true;
            PushPlayer();
        }
    }

    private void PushPlayer()
    {
        int direction;
        // A player at x > 0 is pushed left; a player at x ≤ 0 is pushed right.
        if (BossPurple.mainBossPurple.Player.transform.position.x > 0)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }
        BossPurple.mainBossPurple.Player.StartPlayerStun(BossPurple.mainBossPurple.bossPurpleData.purpleDisruptingSmokePushDuration);
        BossPurple.mainBossPurple.Player.StartVariableKnockback(BossPurple.mainBossPurple.bossPurpleData.purpleDisruptingSmokePushSpeed, Vector2.right, direction, BossPurple.mainBossPurple.bossPurpleData.purpleDisruptingSmokePushDuration, null);
    }

    private void ReturnToPool()
    {
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }
}
