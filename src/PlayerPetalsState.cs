/*
 * Activates the petals skill. Enter clears the red mark, hides the green skill object, ends
 * knockback and stun, resets the charge, turns off gravity and hits, spawns particles, and starts
 * a sound snapshot attached to the player. Unless BossOrangeDevour is set, Enter also slows time,
 * shakes the camera and plays the start sound, and AnimationTrigger adds a second shake and a
 * particle burst. AnimationFinishTrigger ends the skill. Exit starts the looping sound, restores
 * gravity and boss collision, and schedules ResetVulnerability.
 */
using UnityEngine;
using FMODUnity;

public class PlayerPetalsState : PlayerSkillState
{
    /// <summary>
    /// Raised on Exit when the extra invulnerability window begins.
    /// </summary>
    public static bool petalsAddedInvulnerability;

    public PlayerPetalsState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationFinishTrigger()
    {

        base.AnimationFinishTrigger();
        // The skill counts as done only after its animation has finished.
        isSkillDone = true;

    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // BossOrangeDevour suppresses this second shake and burst, just as Enter skips the slow,
        // the first shake and the start sound.
        if (!player.BossOrangeDevour)
        {
            player.gameMaster.QueueShakeCamera(playerData.playerPetalsData.petalsSecondShakeIntensity, playerData.playerPetalsData.petalsSecondShakeDuration, 102, true, true);
            GameObject.Instantiate(playerData.playerPetalsData.petalsParticlesBurstObj, player.transform.position, Quaternion.Euler(0, 0, 0));
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        // Called while GameMaster.RedMarkOnPlayerIsActive still holds its old value, since the
        // flag is cleared just below.
        player.CheckForRedMarkOnEnemy();
        if(player.greenSkillScript != null)
        {
            player.greenSkillScript.gameObject.SetActive(false);
        }
        
        GameMaster.RedMarkOnPlayerIsActive = false;
        player.gameMaster.PetalsActivationHudChange(true);
        player.SetPlayerDetectBossCollisionTo(false);
        player.EndPlayerVariableKnockback();
        player.EndPlayerStun();
        player.InputHandler.ResetCurrentChargeTime(true);
        player.rb.gravityScale = 0f;
        if (!player.BossOrangeDevour)
        {
            player.gameMaster.SlowGameTimeScaleForDuration(playerData.playerPetalsData.petalsEnterSlowIntensity, playerData.playerPetalsData.petalsEnterSlowDuration);
            player.gameMaster.QueueShakeCamera(playerData.playerPetalsData.petalsFirstShakeIntensity, playerData.playerPetalsData.petalsFirstShakeDuration, 5, true, true);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerPetals_Start, player.transform.position);
        }

        GameObject.Instantiate(playerData.playerPetalsData.petalsParticlesAntecipationObj, player.transform.position, Quaternion.Euler(0, 0, 0));
        // Exit does not turn hits back on directly; it schedules ResetVulnerability after the
        // added invulnerability time instead.
        player.SetCanTakeHitTo(false);
        player.petalsHudOverlay.SetActive(true);
        // Parented to playerPositionVirtual so the particles follow the player. The instance is
        // kept on the player as PetalsParticlesRef.
        player.PetalsParticlesRef = GameObject.Instantiate(playerData.playerPetalsData.petalsParticlesObj, player.playerPositionVirtual.position, Quaternion.Euler(0, 0, 0), player.playerPositionVirtual);
        // A new snapshot instance is created only when none is valid, so later entries reuse it.
        // It is re-attached to the player each time before it starts.
        if (!player.petalsSnapshot.isValid())
        {
            player.petalsSnapshot = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerPetals_Snapshot);
            player.petalsSnapshot.set3DAttributes(player.transform.To3DAttributes());
        }
        RuntimeManager.AttachInstanceToGameObject(player.petalsSnapshot, player.gameObject, false);
        player.petalsSnapshot.start();
    }

    public override void Exit()
    {
        base.Exit();
        // Same pattern as the snapshot: the loop instance is created only if none is valid, then
        // attached and started.
        if (!player.petalsLoop.isValid())
        {
            player.petalsLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerPetals_Loop);
            player.petalsLoop.set3DAttributes(player.transform.To3DAttributes());
        }
        RuntimeManager.AttachInstanceToGameObject(player.petalsLoop, player.gameObject, false);
        player.petalsLoop.start();
        player.GravityReset();
        // Invoked by method name after the configured delay, in seconds.
        player.Invoke("ResetVulnerability", playerData.playerPetalsData.petalsAddedInvulnerabilityTime);
        player.SetPlayerDetectBossCollisionTo(true);
        petalsAddedInvulnerability = true;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // The player is held still while the skill plays.
        player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);
    }



}
