/*
 * Runs a timed five-kanji sequence drawn on a parent object attached to the main camera. Each
 * action trigger first starts the timer and later applies the final hit. LogicUpdate shows kanji
 * one to four, each after the current delay, with a sound and a camera shake. The fifth comes a
 * little earlier and fires the "trigger" animation, whose next action trigger hits the current
 * target. Exit hides the kanji, shortens the boss's shared delay down to a minimum, and starts the
 * cooldown.
 */
using UnityEngine;

public class BossCyanAttack10 : BossCyanState
{
    /// <summary>
    /// Time of the last kanji shown; LogicUpdate measures every delay from this value.
    /// </summary>
    private float lastKanjiTime;
    /// <summary>
    /// Zero means idle; values 1 to 5 count the kanji shown so far and drive LogicUpdate.
    /// </summary>
    private int kanjiCount;
    private int counter;
    private CyanKanjiParent kanjiParentRef;

    public BossCyanAttack10(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            bossCyan.SetBossLayerToForeground();
            // Sets the last time 99 seconds in the past, so the first kanji appears on the next
            // update as long as the delay is under 99 seconds.
            lastKanjiTime = Time.time - 99f;
            kanjiCount++;
        }
        else if (counter == 1)
        {
            // Element 3 of the kanji array is tinted cyan on the hit; Exit sets it back to white.
            bossCyan.kanjiArray[3].color = Color.cyan;
            bool playerWasHit = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag");
            bossCyan.ActivateObjectFromPool(bossCyanData.seishaSeichuuKanjiHitEffect, GameMaster.CurrentTargetForEnemiesList[0].position, Quaternion.Euler(Vector3.zero));
            ShotDamage();
            // The hit shake is queued only when the target is not the player or the player took no
            // damage.
            if(!playerWasHit || !bossCyan.Player.HasTakenDamage)
            {
                bossCyan.gameMaster.QueueShakeCamera(bossCyanData.seishaSeichuuLastStrokeShakeIntensity, bossCyanData.seishaSeichuuLastStrokeShakeDuration, 2);
            }
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_Prepare, bossCyan.cyanVirtualPosition.position);

        kanjiCount = 0;

        bossCyan.FacePlayer();

        counter = 0;


        // The kanji parent is activated at the camera position and attached to the camera, so it
        // stays fixed on screen.
        kanjiParentRef = bossCyan.ActivateObjectFromPool(bossCyanData.seishaSeichuuKanjiParent, Camera.main.transform.position, Quaternion.Euler(Vector3.zero), Camera.main.transform).GetComponent<CyanKanjiParent>();
    }

	public override void Exit()
	{
		base.Exit();

        foreach(var kanji in bossCyan.kanjiArray)
        {
            kanji.gameObject.SetActive(false);
        }

        bossCyan.kanjiArray[3].color = Color.white;

        // The delay shrinks on every use. Example: a delay of 1.0 with a 0.1 reduction becomes
        // 0.9, then 0.81, and it never drops below the data minimum.
        bossCyan.SeishaSeichuuCurrentDelay *= (1 - bossCyanData.seishaSeichuuDelayReductionPerUse);
        bossCyan.SeishaSeichuuCurrentDelay = Mathf.Clamp(bossCyan.SeishaSeichuuCurrentDelay, bossCyanData.seishaSeichuuMinDelayBetweenKanji, float.MaxValue);

        bossCyan.SeishaSeichuuCooldownStartTime = Time.time;

        bossCyan.SetBossLayerToEnemy();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (kanjiCount > 0)
        {
            // The fifth kanji waits the current delay minus seishaSeichuuDelayToShoot. Setting
            // kanjiCount to 0 stops this update loop until the next action trigger.
            if (kanjiCount >= 5 && Time.time >= lastKanjiTime + bossCyan.SeishaSeichuuCurrentDelay - bossCyanData.seishaSeichuuDelayToShoot)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_Finish, Camera.main.transform.position);
                kanjiCount = 0;
                bossCyan.Anim.SetTrigger("trigger");
                kanjiParentRef.ActivateNextKanji();
            }
            else if (kanjiCount < 5 && Time.time >= lastKanjiTime + bossCyan.SeishaSeichuuCurrentDelay)
            {
                // Kanji one to four each have their own sound; the switch has no other cases
                // because this branch only runs while the count is below 5.
                switch (kanjiCount)
                {
                    case 1:
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_1, Camera.main.transform.position);
                        break;
                    case 2:
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_2, Camera.main.transform.position);
                        break;
                    case 3:
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_3, Camera.main.transform.position);
                        break;
                    case 4:
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Kanji_4, Camera.main.transform.position);
                        break;
                }

                bossCyan.gameMaster.QueueShakeCamera(bossCyanData.seishaSeichuuKanjiShakeIntensity, bossCyanData.seishaSeichuuKanjiShakeDuration, 0);
                kanjiParentRef.ActivateNextKanji();
                lastKanjiTime = Time.time;
                // The time is stamped and the count raised, so the next kanji waits one full
                // current delay.
                kanjiCount++;
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    private void ShotDamage()
    {
        // Keeps 99 unless the player is holding an unbroken shield, in which case the player's
        // shielding direction is passed instead.
        int hitDirection = 99;

        bool playerWasHit = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag");

        if (playerWasHit && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.ShieldState && !bossCyan.Player.IsShieldBreak)
        {
            hitDirection = bossCyan.Player.ShieldingDirection;
        }

        GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<IDamageable>().TakeHit(bossCyanData.seishaSeichuuDamage, hitDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);

        // A current mark explodes only after the player actually took damage from this hit.
        if(playerWasHit && bossCyan.Player.HasTakenDamage && bossCyan.CurrentMark != null)
        {
            bossCyan.CurrentMark.ExplodeMark();
        }
    }
}
