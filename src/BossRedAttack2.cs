/*
 * Runs a scythe throw. The first animation event spawns a spinning scythe projectile from the
 * pool, and later events switch the collider to trigger mode. LogicUpdate can recall the scythe
 * when level, cooldown, lost souls count and the projectile itself allow it. It then watches the
 * returning scythe until it crosses the boss's aux point, grabs it and sets the spin attack
 * damage. Exit stamps the throw cooldown start on the first boss.
 */
using UnityEngine;

public class BossRedAttack2 : BossRedState {
    int counter;
    public BossRedAttack2(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName) {
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if(counter == 0) {
            // The x offset is mirrored by facing. With the boss at (10, 0), offset (2, 1) and
            // facing -1, the scythe spawns at (8, 1).
            Vector2 temp = new Vector2(bossRed.transform.position.x + bossRedData.redSpinningScytheOffsetsFromBoss.x * bossRed.FacingDirection, bossRed.transform.position.y + bossRedData.redSpinningScytheOffsetsFromBoss.y);
            // Only the first spawned projectile's script is stored. Later throws spawn without
            // replacing the reference.
            if(BossRed.firstBossRed.scytheRef == null) {
                BossRed.firstBossRed.scytheRef = BossRed.firstBossRed.ActivateObjectFromPool(bossRedData.redSpinningScytheProjectile, temp, Quaternion.Euler(0.0f, bossRed.transform.eulerAngles.y, 0.0f)).GetComponent<BossRedProjectileScript>();
            }
            else {
                BossRed.firstBossRed.ActivateObjectFromPool(bossRedData.redSpinningScytheProjectile, temp, Quaternion.Euler(0.0f, bossRed.transform.eulerAngles.y, 0.0f));
            }
            bossRed.gameMaster.QueueShakeCamera(bossRedData.redSpinningScytheShakeIntensity, bossRedData.redSpinningScytheShakeDuration);
        }
        else {
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
        }
        counter++;
    }

    public override void DoChecks() {
        base.DoChecks();
    }

    public override void Enter() {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redScytheThrow_Start, bossRed.transform.position);
        bossRed.AttackDirection = bossRed.FacingDirection;
        // The throw itself deals no contact damage. Only the grab sets the spin damage.
        bossRed.BossCurrentDamage = 0;
        counter = 0;
    }

    public override void LogicUpdate() {
        base.LogicUpdate();

        //Return scythe
        if(DataSingleton.BossFightLevel >= bossRedData.spinningScytheReturnMinLvToUse && bossRed.CheckScytheReturnCooldown() && BossRed.firstBossRed.scytheRef != null && BossRed.firstBossRed.LostSoulsCount < BossRed.firstBossRed.LostSoulsCountToActivate && BossRed.firstBossRed.scytheRef.CheckIfScytheCanReturn()) {
            BossRed.firstBossRed.scytheRef.StartReturn();
            BossRed.firstBossRed.ScytheReturnCooldownStartTime = Time.time;
            bossRed.Anim.SetBool("scythePull", true);
            bossRed.Anim.SetTrigger("trigger");
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_ScytheThrow_CallBack, bossRed.transform.position);
        }
        //When gets returning, grab and attack
        else if(BossRed.firstBossRed.scytheRef != null && BossRed.firstBossRed.scytheRef.isReturning) {
            // "Crossed" means the scythe is at or behind the aux point on the side the boss faces.
            // With facing 1, that is scythe x <= aux x.
            if((BossRed.firstBossRed.scytheRef.transform.position.x <= bossRed.aux.position.x && bossRed.FacingDirection == 1) || (BossRed.firstBossRed.scytheRef.transform.position.x >= bossRed.aux.position.x && bossRed.FacingDirection == -1)) {
                // Clearing isReturning makes the grab fire only once per return.
                BossRed.firstBossRed.scytheRef.isReturning = false;
                BossRed.firstBossRed.scytheRef.ScytheGrab();
                bossRed.Anim.SetBool("scythePull", true);
                bossRed.Anim.SetTrigger("trigger");
                bossRed.BossCurrentDamage = bossRedData.spinningScytheReturnAttackDamage;
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_ScytheThrow_SpinAttack, bossRed.transform.position);
            }
        }
    }

    public override void Exit() {
        base.Exit();
        BossRed.firstBossRed.ThrowingScytheCooldownStartTime = Time.time;
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
    }
}
