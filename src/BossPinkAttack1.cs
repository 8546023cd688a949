/*
 * Runs a finite bullet attack. Enter loads the basic pattern indices, draws an attack count,
 * places the boss in the air at LastTeleportPosX and records the player's health. LogicUpdate
 * fires the animator trigger after an entry delay and then at a per-level interval. Once the count
 * reaches zero and an exit delay has passed, it ends the skill. Each action event casts a ring of
 * bullets from a randomly picked pattern and puts that pattern on cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using static BossPinkBasicBulletScript;

public class BossPinkAttack1 : BossPinkState
{

    private List<int> availableBulletPatterns = new List<int>();

    private List<int> unavailableBulletPatterns = new List<int>();
    private List<int> patternCooldownList = new List<int>();

    private Dictionary<int, float> dic = new Dictionary<int, float>();

    private List<float> leftTeleportZone = new List<float>();
    private List<float> rightTeleportZone = new List<float>();

    float bulletAngle;
    bool leftIsValid;
    bool rightIsValid;
    float lastAttackTime;
    int numberOfAttacks;
    bool firstAttackDone;
    bool bulletHellVariation;
    /// <summary>
    /// Shared with BossPinkAttack0 and negated on every cast in either state, so the axis rotation
    /// direction alternates across both.
    /// </summary>
    public static int lastBulletsRotationDirection;
    /// <summary>
    /// Player health taken at Enter; any loss since then ends the attack series early.
    /// </summary>
    private int playerHealthBeforeAttack;

    public BossPinkAttack1(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {

    }


    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossPink.ActivateObjectFromPool(bossPinkData.castBulletObj, bossPink.aux.position, Quaternion.Euler(0, 0, 0));

        bossPink.gameMaster.QueueShakeCamera(bossPinkData.bulletCastShakeIntensity, bossPinkData.bulletCastShakeDuration, (int)GameMaster.SoundCategory.SFX);

        bulletHellVariation = !bulletHellVariation;
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);

        var pattern = availableBulletPatterns[Random.Range(0, availableBulletPatterns.Count)];

        bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].transform.position = bossPink.aux.position;
        int direction = lastBulletsRotationDirection * -1;
        lastBulletsRotationDirection = direction;
        bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].SetAxisRotationSpeed(bossPinkData.patterns[pattern].z * direction);
        bulletAngle = Random.Range(0f, 360f);

        float angle = bulletAngle;

        Vector3 bulletPosition = new Vector3();


        BossPinkBasicBulletScript.currentStaticBulletType = (BossPinkBasicBulletScript.pinkBulletType)bossPinkData.patterns[pattern].x;

        for (int i = 0; i < (int)bossPinkData.patterns[pattern].y; i++)
        {

            bulletPosition.Set(bossPink.aux.position.x + Mathf.Cos(angle * Mathf.Deg2Rad) * bossPinkData.basicBulletDistanceFromCenter,
            bossPink.aux.position.y + Mathf.Sin(angle * Mathf.Deg2Rad) * bossPinkData.basicBulletDistanceFromCenter,
            bossPink.aux.position.z);

            bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, bulletPosition, Quaternion.Euler(0, 0, angle),
            bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].transform);

            angle += 360 / bossPinkData.basicBulletNumber;

        }


        if (bossPink.CurrentAxisIndex < bossPink.bossPinkAxisArray.Length - 1)
        {
            bossPink.CurrentAxisIndex++;
        }
        else
        {
            bossPink.CurrentAxisIndex = 0;
        }



        // Unlike the bullet-hell state, every pattern goes on cooldown here. With a w of zero its
        // time is already reached, and the next LogicUpdate returns it.
        dic[pattern] = Time.time + bossPinkData.patterns[pattern].w;
        availableBulletPatterns.Remove(pattern);
        unavailableBulletPatterns.Add(pattern);


        lastAttackTime = Time.time;


        // Reaching the boss health threshold or hurting the player cuts the remaining attacks to
        // zero; otherwise one attack is used up.
        if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossPinkData.bulletHellHealthThreshold || bossPink.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforeAttack)
        {
            numberOfAttacks = 0;
        }
        else
        {
            numberOfAttacks--;
        }

        // Once no attacks remain, the teleport-in particles are scheduled, and LogicUpdate ends
        // the skill after basicBulletDelayToExitState.
        if (numberOfAttacks <= 0)
        {
            bossPink.InvokeTeleportInParticles(0.57f);
        }

    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        playerHealthBeforeAttack = GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth;

        bulletHellVariation = false;
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);
        bulletHellVariation = !bulletHellVariation;


        availableBulletPatterns.Clear();
        unavailableBulletPatterns.Clear();
        patternCooldownList.Clear();
        dic.Clear();


        for (int i = 0; i < bossPinkData.basicBulletAvailablePatterns.Length; i++)
        {
            availableBulletPatterns.Add(bossPinkData.basicBulletAvailablePatterns[i]);
        }

        leftTeleportZone.Clear();
        rightTeleportZone.Clear();
        // Random.Range with ints excludes the maximum, so the +1 makes the count run from min to
        // max inclusive. For example, 2 and 4 give 2, 3 or 4.
        numberOfAttacks = Random.Range(bossPinkData.basicBulletMinAttacks, bossPinkData.basicBulletMaxAttacks + 1);

        firstAttackDone = false;

        // The boss is placed at LastTeleportPosX right after this call, which passes the arena
        // bounds, the distance from the previous spot and basicBulletMaxDistanceFromTarget.
        bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.minArenaTeleportX,
        bossPinkData.maxArenaTeleportX, bossPinkData.minTeleportDistanceFromPrevious, 0,
        bossPinkData.basicBulletMaxDistanceFromTarget, false);



        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);
        bossPink.transform.position = new Vector3(bossPink.LastTeleportPosX, bossPinkData.teleportAirHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();

        bossPink.TeleportOutParticles();

    }

    public override void Exit()
    {
        base.Exit();

        // Turns off the trigger-mode collider that was set on Enter.
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();



        // The checks run in order: once the count is used up, the state only waits for the exit
        // delay, so no further trigger fires.
        if (numberOfAttacks <= 0)
        {
            if (Time.time >= lastAttackTime + bossPinkData.basicBulletDelayToExitState)
            {
                isSkillDone = true;
            }
        }
        else if (!firstAttackDone && Time.time >= startTime + bossPinkData.basicBulletDelayForFirstAttack)
        {
            firstAttackDone = true;
            bossPink.Anim.SetTrigger("trigger");
        }
        else if (firstAttackDone && Time.time >= lastAttackTime + bossPinkData.bulletHellTimeBetweenBulletsPerLv[DataSingleton.BossFightLevel - 1])
        {
            bossPink.Anim.SetTrigger("trigger");
            // Pushing lastAttackTime 9999 seconds ahead blocks repeat triggers until
            // AnimationActionTrigger resets it.
            lastAttackTime = Time.time + 9999;
        }

        // Uses the same restart-at-zero cooldown scan as BossPinkAttack0, run here after the
        // trigger checks.
        var auxListCount = unavailableBulletPatterns.Count;

        for (var i = 0; i < auxListCount; i++)
        {
            if (Time.time >= dic[unavailableBulletPatterns[i]])
            {
                availableBulletPatterns.Add(unavailableBulletPatterns[i]);
                dic.Remove(unavailableBulletPatterns[i]);
                unavailableBulletPatterns.Remove(unavailableBulletPatterns[i]);

                i = -1;
                auxListCount--;
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }


}
