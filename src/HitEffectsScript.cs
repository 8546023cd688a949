/*
 * Plays the visual, sound, camera-shake and rumble feedback for a hit, and returns where that hit
 * landed. Callers pick one of the two public overloads, which set whether a basic attack draws its
 * circle and then hand off to GenericLogic. GenericLogic works out an angle and two positions from
 * the two colliders. It then adds ring and particle effects based on the target type, and runs
 * exactly one branch for the hit effect. Every pooled object, sound bank and tuning value comes
 * from the Player that Awake finds, so a Player must exist in the scene before any hit is
 * reported.
 */
using UnityEngine;

public class HitEffectsScript : MonoBehaviour
{
    /// <summary>
    /// Set once in Awake, when the first Player found by FindObjectOfType is cached; every effect
    /// is drawn from this player's pools and data.
    /// </summary>
    Player player;
    /// <summary>
    /// Shared state between a public overload and GenericLogic: each overload writes it just before
    /// the call, and only the Basic_Attack branch reads it.
    /// </summary>
    bool withBasicAttackCircle;

    /// <summary>
    /// Because the aliases below share numeric values, GenericLogic cannot tell them apart from
    /// their targets: Flame equals Retaliate_1 and gets the first retaliate shake, while P_Grenade
    /// equals Retaliate_3 and gets the third.
    /// </summary>
    public enum HitEffect
    {
        None,
        Basic_Attack,
        Scythe,
        Bow,
        Decoy,
        Retaliate_1,
        Retaliate_2,
        Retaliate_3,
        GuardBreakOnPlayer,
        Spear,
        Blink,
        Slam,
        RedExecution,
        IgnorePlayerHyperArmor,

        // Bounds of the ranges that some hurtboxes exempt from knockback or breaking. Like the
        // 5 to 7 checks of PurpleBarrelScript and YellowJewelHitboxScript, they span the retaliate
        // effects; GuardBreak spans the guard break alone.
        GuardBreak = GuardBreakOnPlayer,
        SwordNail = Retaliate_1, TiarudaSword = Retaliate_3,
        HomingShockBullet = Retaliate_1, LightRedPlayerBullet = Retaliate_3,
        Flame = Retaliate_1, P_Grenade = Retaliate_3,
        antEnemyHitA = Retaliate_1, noHitReaction = Retaliate_3,
        Charged1 = Retaliate_1, Charged3 = Retaliate_3,
        KarasuSummoningCounter = Retaliate_1, KarasuSummoningCounterOnPlayer = Retaliate_3,
        BigPlayerKnockbackLeft = Retaliate_1, BigPlayerKnockbackDown = Retaliate_3,
    }

    /// <summary>
    /// Used as a TakeHit direction: Down is 2, the value for hits from above, and Up is 0, a hit
    /// from no side.
    /// </summary>
    public enum FacingDirection { Up = 0, Down = 2 }

    /// <summary>
    /// Chooses the extra ring and particle effects: NoEffectTarget adds none, BossOrEnemy adds
    /// black ones and PurpleBossDecoy adds purple ones.
    /// </summary>
    public enum TargetType
    {
        NoEffectTarget,
        BossOrEnemy,
        PurpleBossDecoy,
    }

    /// <summary>
    /// Must run before any hit is reported, because GenericLogic dereferences player with no null
    /// check.
    /// </summary>
    void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    /// <summary>
    /// Default overload, which always allows the basic attack circle.
    /// </summary>
    public Vector2 InstantiateAppropriateHitEffectsAndSounds(HitEffect hitEffect, Collider2D hurtingCollider, Collider2D attackingCollider, TargetType bossHitEffectsModifier)
    {
        withBasicAttackCircle = true;

        Vector2 attackingCirclePos = GenericLogic(hitEffect, hurtingCollider, attackingCollider, bossHitEffectsModifier);

        return attackingCirclePos;
    }

    /// <summary>
    /// Passing true hides the circle, but this only changes the Basic_Attack branch; every other
    /// effect behaves the same as in the first overload.
    /// </summary>
    public Vector2 InstantiateAppropriateHitEffectsAndSounds(HitEffect hitEffect, Collider2D hurtingCollider, Collider2D attackingCollider, TargetType bossHitEffectsModifier, bool withoutBasicAtkCircle)
    {
        withBasicAttackCircle = !withoutBasicAtkCircle;

        Vector2 attackingCirclePos = GenericLogic(hitEffect, hurtingCollider, attackingCollider, bossHitEffectsModifier);

        return attackingCirclePos;
    }

    Vector2 GenericLogic(HitEffect hitEffect, Collider2D hurtingCollider, Collider2D attackingCollider, TargetType bossHitEffectsModifier)
    {
        // With no attacker, both colliders are the same one. Atan2(0, 0) is 0, so angle becomes
        // -25, and the hit point is the closest point on the collider to its own transform.
        if(attackingCollider == null)
        {
            attackingCollider = hurtingCollider;
        }
        float zOffset = -25;
        // Angle in degrees from the attacker's bounds center to the hurt collider's center,
        // shifted by zOffset; the ring, particle, cut, scythe and decoy rotations all build on it.
        float angle = 57.29578f * Mathf.Atan2(hurtingCollider.bounds.center.y - attackingCollider.bounds.center.y, hurtingCollider.bounds.center.x - attackingCollider.bounds.center.x) + zOffset;
        float angleRadians = Mathf.Atan2(hurtingCollider.bounds.center.y - attackingCollider.bounds.center.y, hurtingCollider.bounds.center.x - attackingCollider.bounds.center.x) + zOffset;
        // Places the ring and particle effects 0.3 units from the hurt collider's center, in the
        // direction given by angleRadians.
        Vector2 effectPos = new Vector2(hurtingCollider.bounds.center.x + 0.3f * Mathf.Cos(angleRadians), hurtingCollider.bounds.center.y + 0.3f * Mathf.Sin(angleRadians));

        // The point on the hurt collider nearest the attacker's transform position rather than its
        // bounds center. Every branch below plays its effect and sound here, and the method
        // returns it.
        Vector2 attackingCirclePos = hurtingCollider.ClosestPoint(attackingCollider.transform.position);

        if (bossHitEffectsModifier == TargetType.BossOrEnemy)
        {
            // Retaliate hits, including every alias that equals a Retaliate value, get no rings,
            // so only the jade effect below shows.
            if (hitEffect != HitEffect.Retaliate_1 && hitEffect != HitEffect.Retaliate_2 && hitEffect != HitEffect.Retaliate_3)
            {
                player.ActivateObjectFromPool(player.playerData.vFXbossTookHitBlackRingsObj, effectPos, Quaternion.Euler(0, 0, angle));
                // The particles face 205 degrees away from the rings and go back to the pool after
                // 0.5 s; the rings are not returned here.
                GameObject p = player.ActivateObjectFromPool(player.playerData.vFXbossTookHitBlackParticlesObj, effectPos, Quaternion.Euler(0, 0, angle + 205));
                player.ReturnObjectToPool(p, 0.5f);
            }
        }
        else if (bossHitEffectsModifier == TargetType.PurpleBossDecoy)
        {
            // Same as the boss branch, but with the purple pool objects.
            if (hitEffect != HitEffect.Retaliate_1 && hitEffect != HitEffect.Retaliate_2 && hitEffect != HitEffect.Retaliate_3)
            {
                player.ActivateObjectFromPool(player.playerData.vFXbossTookHitPurpleRingsObj, effectPos, Quaternion.Euler(0, 0, angle));
                GameObject p = player.ActivateObjectFromPool(player.playerData.vFXbossTookHitPurpleParticlesObj, effectPos, Quaternion.Euler(0, 0, angle + 205));
                player.ReturnObjectToPool(p, 0.5f);
            }
        }

        // Only one branch of this chain runs. None, GuardBreakOnPlayer, RedExecution and
        // IgnorePlayerHyperArmor match none of them, so they get only the ring effects above, if
        // any.
        if (hitEffect == HitEffect.Basic_Attack)
        {
            if (withBasicAttackCircle)
            {
                player.ActivateObjectFromPool(player.playerData.vFXbasicAttackHitCircle, attackingCirclePos, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
            }
            // The cut sits 110 degrees back from the hit angle, with up to 10 degrees of random
            // spread either way.
            float angleModifier = Random.Range(-10f, 10f);
            player.ActivateObjectFromPool(player.playerData.vFXbasicAttackHitCut, attackingCirclePos, Quaternion.Euler(0, 0, angle - 110 + angleModifier));

            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerBasicAttackHit, attackingCirclePos);
            player.gameMaster.QueueShakeCamera(player.playerData.basicAttackShakeIntensity, player.playerData.basicAttackShakeDuration);
            player.gameMaster.QueueGamepadRumbleLinear(player.playerData.basicAttackHitRumbleIntensity.x, player.playerData.basicAttackHitRumbleIntensity.y, 0, 0, player.playerData.basicAttackHitRumbleDuration);
        }
        else if (hitEffect == HitEffect.Scythe)
        {
            // The rotation takes the player's y rotation into account. With the player at y = 180,
            // the effect gets y = -180 and z = angle - 320.
            player.ActivateObjectFromPool(player.playerData.playerScytheData.scytheHitEffectObj, attackingCirclePos, Quaternion.Euler(180, player.transform.rotation.eulerAngles.y * -1, angle - 140 - player.transform.rotation.eulerAngles.y));

            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerScytheHit, attackingCirclePos);
            player.gameMaster.QueueShakeCamera(player.playerData.playerScytheData.scytheShakeIntensity, player.playerData.playerScytheData.scytheShakeDuration);
            player.gameMaster.QueueGamepadRumbleConstant(player.playerData.playerScytheData.scytheHitRumbleIntensity.x, player.playerData.playerScytheData.scytheHitRumbleIntensity.y, player.playerData.playerScytheData.scytheHitRumbleDuration, 15);
        }
        else if (hitEffect == HitEffect.Bow)
        {
            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerBowHit, attackingCirclePos);
            player.gameMaster.QueueShakeCamera(player.playerData.playerBowData.bowShakeIntensity, player.playerData.playerBowData.bowShakeDuration);
        }
        else if (hitEffect == HitEffect.Decoy)
        {
            player.ActivateObjectFromPool(player.playerData.playerDecoyData.purpleHitEffectObj, attackingCirclePos, Quaternion.Euler(0, 0, angle));

            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerDecoy_Hit, attackingCirclePos);
            player.gameMaster.QueueShakeCamera(player.playerData.playerDecoyData.decoyAttackShakeIntensity, player.playerData.playerDecoyData.decoyAttackShakeDuration);
        }
        else if (hitEffect == HitEffect.Retaliate_1)
        {
            player.ActivateObjectFromPool(player.playerData.playerRetaliationData.jadeHitEffectObj, attackingCirclePos, Quaternion.Euler(0, 0, 0));            
            // Each retaliate level reads its own row of retaliateShakeValuesArray, using rows 0 to
            // 2. The row's x and y are the first two shake arguments and its z is cast to int for
            // the third, so the array needs at least three rows.
            player.gameMaster.QueueShakeCamera(player.playerData.playerRetaliationData.retaliateShakeValuesArray[0].x, player.playerData.playerRetaliationData.retaliateShakeValuesArray[0].y, (int)player.playerData.playerRetaliationData.retaliateShakeValuesArray[0].z);
            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerJadeSkillHit, attackingCirclePos);
        }
        else if (hitEffect == HitEffect.Retaliate_2)
        {
            player.ActivateObjectFromPool(player.playerData.playerRetaliationData.jadeHitEffectObj, attackingCirclePos, Quaternion.Euler(0, 0, 0));            
            player.gameMaster.QueueShakeCamera(player.playerData.playerRetaliationData.retaliateShakeValuesArray[1].x, player.playerData.playerRetaliationData.retaliateShakeValuesArray[1].y, (int)player.playerData.playerRetaliationData.retaliateShakeValuesArray[1].z);
            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerJadeSkillHit, attackingCirclePos);
        }
        else if (hitEffect == HitEffect.Retaliate_3)
        {
            player.ActivateObjectFromPool(player.playerData.playerRetaliationData.jadeHitEffectObj, attackingCirclePos, Quaternion.Euler(0, 0, 0));            
            player.gameMaster.QueueShakeCamera(player.playerData.playerRetaliationData.retaliateShakeValuesArray[2].x, player.playerData.playerRetaliationData.retaliateShakeValuesArray[2].y, (int)player.playerData.playerRetaliationData.retaliateShakeValuesArray[2].z);
            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerJadeSkillHit, attackingCirclePos);
        }
        else if (hitEffect == HitEffect.Spear)
        {
            float zRotationModifier = 0;
            // Despite its name, this value turns the effect around the y axis. It is 180 when the
            // hit point is level with or to the right of the attacker's transform, which mirrors
            // the spear effect.
            if (attackingCirclePos.x >= attackingCollider.transform.position.x)
            {
                zRotationModifier = 180;
            }
            player.ActivateObjectFromPool(player.playerData.playerSpearData.spearHitEffectObj, attackingCirclePos, Quaternion.Euler(0, zRotationModifier, 0));

            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerSpear_Hit, attackingCirclePos);
            player.gameMaster.QueueShakeCamera(player.playerData.playerSpearData.spearHitShakeIntensity, player.playerData.playerSpearData.spearHitShakeDuration);
        }
        else if (hitEffect == HitEffect.Blink)
        {

        }
        else if (hitEffect == HitEffect.Slam)
        {
            // Slam reuses the scythe hit sound, with no visual, shake or rumble.
            AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerScytheHit, attackingCirclePos);
        }
        return attackingCirclePos;
    }
}
