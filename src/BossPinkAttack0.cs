/*
 * Runs the boss's bullet-hell phase. Enter loads the pattern indices for the current fight level,
 * moves the boss to x = 0 at the bullet-hell height and spawns a pooled VFX object. LogicUpdate
 * returns patterns whose cooldown has passed to the available list and fires the animator trigger,
 * first after an entry delay and then at a per-level interval. The animation's action event calls
 * AnimationActionTrigger, which either casts a ring of bullets on a rotating axis or runs a
 * two-step giant bullet, then restarts the interval clock. Exit returns the VFX object to the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;
using static BossPinkBasicBulletScript;

public class BossPinkAttack0 : BossPinkState
{
    GameObject giantBulletReference;
    GameObject vfxReference;


    /// <summary>
    /// Pattern indices into bossPinkData.patterns. An index moves to unavailableBulletPatterns when
    /// it is cast with a positive cooldown, and moves back once its time in dic has passed.
    /// </summary>
    private List<int> availableBulletPatterns = new List<int>();
    private List<int> unavailableBulletPatterns = new List<int>();
    private List<int> patternCooldownList = new List<int>();

    /// <summary>
    /// Maps each index in unavailableBulletPatterns to the Time.time at which it becomes available
    /// again. Every index gets its entry here as it is added to that list, and the lookup in
    /// LogicUpdate relies on this.
    /// </summary>
    private Dictionary<int, float> dic = new Dictionary<int, float>();

    float bulletAngle;
    float lastAttackTime;
    /// <summary>
    /// True between the two calls of a giant bullet: the first call spawns it and the second fires
    /// it. While this is set, the same chosenIndex is kept.
    /// </summary>
    bool isPreparingGiantBullet;
    int chosenIndex;
    bool bulletHellVariation;
    bool firstAttackDone;
    public BossPinkAttack0(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {

    }


    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossPink.ActivateObjectFromPool(bossPinkData.castBulletObj, bossPink.aux.position, Quaternion.Euler(0, 0, 0));

        bossPink.gameMaster.QueueShakeCamera(bossPinkData.bulletCastShakeIntensity, bossPinkData.bulletCastShakeDuration, (int)GameMaster.SoundCategory.SFX);

        bulletHellVariation = !bulletHellVariation;
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);


        if (!isPreparingGiantBullet)
        {
            // A new pattern is picked only when no giant bullet is waiting to be fired. Otherwise
            // chosenIndex still points at the giant bullet pattern, so the branch below fires it.
            chosenIndex = availableBulletPatterns[Random.Range(0, availableBulletPatterns.Count)];
        }

        // Each pattern packs its data in x, y, z and w: x is the bullet type, y the bullet count,
        // z the axis rotation speed and w the cooldown in seconds.
        if (bossPinkData.patterns[chosenIndex].x != (float)pinkBulletType.GiantBulletIndicator)
        {

            // Bullets are parented to the current axis, which is moved to the cast point. The
            // rotation direction is negated on each cast and kept in a static shared with
            // BossPinkAttack1, so both states continue one sequence.
            bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].transform.position = bossPink.aux.position;
            int direction = BossPinkAttack1.lastBulletsRotationDirection * -1;
            BossPinkAttack1.lastBulletsRotationDirection = direction;
            bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].SetAxisRotationSpeed(bossPinkData.patterns[chosenIndex].z * direction);
            bulletAngle = Random.Range(0f, 360f);

            float angle = bulletAngle;

            Vector3 bulletPosition = new Vector3();


            BossPinkBasicBulletScript.currentStaticBulletType = (BossPinkBasicBulletScript.pinkBulletType)bossPinkData.patterns[chosenIndex].x;

            for (int i = 0; i < (int)bossPinkData.patterns[chosenIndex].y; i++)
            {

                bulletPosition.Set(bossPink.aux.position.x + Mathf.Cos(angle * Mathf.Deg2Rad) * bossPinkData.basicBulletDistanceFromCenter,
                bossPink.aux.position.y + Mathf.Sin(angle * Mathf.Deg2Rad) * bossPinkData.basicBulletDistanceFromCenter,
                bossPink.aux.position.z);

                bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, bulletPosition, Quaternion.Euler(0, 0, angle),
                bossPink.bossPinkAxisArray[bossPink.CurrentAxisIndex].transform);

                // Spacing comes from basicBulletNumber, not from the pattern's count. For example,
                // with 8 each bullet sits 45 degrees further round from the random start angle.
                angle += 360 / bossPinkData.basicBulletNumber;
            }

            // Cycles through the axes so the next cast uses the next one; with three axes the
            // index runs 0, 1, 2, 0.
            if (bossPink.CurrentAxisIndex < bossPink.bossPinkAxisArray.Length - 1)
            {
                bossPink.CurrentAxisIndex++;
            }
            else
            {
                bossPink.CurrentAxisIndex = 0;
            }

            // Patterns with a w of zero or less stay available and can be picked again at once.
            // List.Remove drops only the first copy, so an index listed twice in the level array
            // stays selectable.
            if (bossPinkData.patterns[chosenIndex].w > 0)
            {
                dic[chosenIndex] = Time.time + bossPinkData.patterns[chosenIndex].w;
                availableBulletPatterns.Remove(chosenIndex);
                unavailableBulletPatterns.Add(chosenIndex);
            }

        }
        else
        {
            Vector3 bulletPosition = bossPink.aux.position;

            if (isPreparingGiantBullet)
            {

                // Cleared first so that the next cast picks a new pattern.
                isPreparingGiantBullet = false; 


                //Calculate Angle
                var targetPos = GameMaster.CurrentTargetForEnemiesList[0].position;
                var dirToTarget = targetPos - bulletPosition;
                // Aims at the first target in the list by taking the angle of the direction vector
                // in degrees; a target straight above gives 90.
                var angle = Mathf.Atan2(dirToTarget.y, dirToTarget.x) * Mathf.Rad2Deg;


                giantBulletReference.GetComponent<BossPinkBasicBulletScript>().FireGiantBullet(angle);

                // The giant bullet's cooldown starts only once it has been fired, not when it was
                // spawned.
                if(bossPinkData.patterns[chosenIndex].w > 0)
                {
                    dic[chosenIndex] = Time.time + bossPinkData.patterns[chosenIndex].w;
                    availableBulletPatterns.Remove(chosenIndex);
                    unavailableBulletPatterns.Add(chosenIndex);
                }
            }
            else
            {
                // First call: spawn the giant bullet facing the target and keep a reference, so
                // the next action event can fire it at the target's position at that later time.
                isPreparingGiantBullet = true;

                bulletPosition = bossPink.aux.position;
                var targetPos = GameMaster.CurrentTargetForEnemiesList[0].position;
                var dirToTarget = targetPos - bulletPosition;
                var angle = Mathf.Atan2(dirToTarget.y, dirToTarget.x) * Mathf.Rad2Deg;


                // The static type is set before activation so that the pooled bullet comes out as
                // a giant bullet.
                BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.GiantBullet;

                bulletPosition = bossPink.aux.position;
                giantBulletReference = bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, bulletPosition, Quaternion.Euler(0, 0, angle));

            }


        }

        // Restarting the interval here also clears the +9999 block set in LogicUpdate.
        lastAttackTime = Time.time;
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
        // The animator gets false, then the field is set to true. The first cast toggles it back,
        // so casts alternate false, true, false and so on.
        bulletHellVariation = false;
        bossPink.Anim.SetBool("bulletHellVariation", bulletHellVariation);
        bulletHellVariation = !bulletHellVariation;
        isPreparingGiantBullet = false;
        firstAttackDone = false;

        availableBulletPatterns.Clear();
        unavailableBulletPatterns.Clear();
        patternCooldownList.Clear();
        dic.Clear();

        // Levels 2 to 10 each have their own pattern array; any other level value falls back to
        // the level 1 array.
        if (DataSingleton.BossFightLevel == 10)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv10.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv10[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 9)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv9.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv9[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 8)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv8.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv8[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 7)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv7.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv7[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 6)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv6.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv6[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 5)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv5.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv5[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 4)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv4.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv4[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 3)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv3.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv3[i]);
            }
        }
        else if (DataSingleton.BossFightLevel == 2)
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv2.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv2[i]);
            }
        }
        else
        {
            for (int i = 0; i < bossPinkData.bulletHellPatternsLv1.Length; i++)
            {
                availableBulletPatterns.Add(bossPinkData.bulletHellPatternsLv1[i]);
            }
        }






        // Teleports to the middle of the arena at x = 0, keeping the current z.
        bossPink.transform.position = new Vector3(0, bossPinkData.bulletHellTeleportHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();

        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);
        bossPink.TeleportOutParticles();

        // The static VFX state is set before the object is taken from the pool.
        PinkVfxObjScript.pinkVfxState = 2;
        vfxReference = bossPink.ActivateObjectFromPool(bossPinkData.pinkVfxObj, bossPink.aux.position, Quaternion.Euler(0, bossPink.transform.eulerAngles.y, 0));
    }

    public override void Exit()
    {
        base.Exit();
        if (vfxReference != null)
        {
            bossPink.ReturnObjectToPool(vfxReference);
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Scans the cooldown list. When an entry expires it is removed, the count shrinks and i is
        // set to -1, so the loop restarts at index 0, because Remove shifts later entries down.
        // For example, with [3, 5] both expired, 3 goes first, the scan restarts on [5], and then
        // 5 goes.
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


        // The first cast waits basicBulletDelayForFirstAttack after entering. The return keeps the
        // interval check from also firing in the same frame.
        if (!firstAttackDone && Time.time >= startTime + bossPinkData.basicBulletDelayForFirstAttack)
        {
            firstAttackDone = true;
            bossPink.Anim.SetTrigger("trigger");
            return;
        }

        // The interval array is indexed by level minus one, so level 1 reads entry 0. Pushing
        // lastAttackTime 9999 seconds ahead stops repeat triggers until the action event resets
        // it.
        if (firstAttackDone && Time.time >= lastAttackTime + bossPinkData.bulletHellTimeBetweenBulletsPerLv[DataSingleton.BossFightLevel - 1])
        {
            bossPink.Anim.SetTrigger("trigger");
            lastAttackTime = Time.time + 9999;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }




}
