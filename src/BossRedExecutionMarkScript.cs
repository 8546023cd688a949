/*
 * Plays out a red execution on the player or the boss, as chosen by the shared static state. Awake
 * and Start freeze play: they stop music, hide and move the HUD, slow time and make the player
 * unhittable, and they add a death panel and camera when the player is the target. DealDamage then
 * restores time and lands a 9999 hit on the stored damageable. If the player's borrowed-time
 * effect is active, it also undoes the death presentation.
 */
using UnityEngine;

public class BossRedExecutionMarkScript : MonoBehaviour
{
    /// <summary>
    /// Static, so the target is shared across instances. Only the player case in DealDamage assigns
    /// it; the boss case uses whatever it already holds.
    /// </summary>
    public static IDamageable currentExecutionDamageable;
    public static RedExecutionMarkState currentExecutionState;
    private Player player;

    public enum RedExecutionMarkState
    {
        none,
        playerIsBeingExecuted,
        bossIsBeingExecuted,
        /// <summary>
        /// noExecution is an alias of none, so the two compare equal.
        /// </summary>
        noExecution = none
    }

    private void Awake()
    {
        player = FindObjectOfType<Player>();

        // Runs before Start, so boss death and input are switched off before the presentation
        // begins.
        if (currentExecutionState == RedExecutionMarkState.playerIsBeingExecuted)
        {
            GameMaster.BossCanDie = false;
            GameMaster.GameplayInputsAreActive = false;
        }
    }

    private void Start()
    {
        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().StopMusic(true);
        }

        player.gameMaster.MoveAllHudElementsToPosition(false);
        // Time is slowed to scale 0 for 30, and DealDamage ends that early through
        // ResetTimeScaleSlow.
        player.gameMaster.SlowGameTimeScaleForDuration(0f, 30f);
        player.SetCanTakeHitTo(false);
        player.gameMaster.inGameHUDcg.alpha = 0f;

        if (currentExecutionState == RedExecutionMarkState.playerIsBeingExecuted)
        {
            player.gameMaster.playerDeathBlackPanel.SetActive(true);
            player.gameMaster.ChangeDeathCameraYOffset(0.5f);
            player.gameMaster.deathCamera.SetActive(true);
            player.playerSpriteRenderer.sortingLayerName = "UI";
            // The player's execution gets a gentler shake than the 0.1 used for the boss.
            player.gameMaster.QueueShakeCamera(0.03f, 3f, 101);
        }
        else
        {
            player.gameMaster.QueueShakeCamera(0.1f, 3f, 101);
        }

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.redExecution, transform.position);
    }

    public void FreezeScreen()
    {
        DealDamage();
    }

    private void DealDamage()
    {
        player.gameMaster.ResetTimeScaleSlow();

        if (currentExecutionState == RedExecutionMarkState.playerIsBeingExecuted)
        {
            currentExecutionDamageable = player.GetComponent<IDamageable>();
            player.gameMaster.ChangeDeathCameraYOffset(1.5f);
        }
        else if (currentExecutionState == RedExecutionMarkState.bossIsBeingExecuted)
        {
            GameMaster.BossCanDie = true;
            player.gameMaster.inGameHUDcg.alpha = 1f;
            player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.RED, player.playerData.playerScytheData.scytheUsagePointsExecute);
        }

        // Hits are re-enabled first so the 9999 hit is not ignored. This includes the player, who
        // was made unhittable in Start.
        if (currentExecutionDamageable != null)
        {
            currentExecutionDamageable.CanTakeHit = true;
            currentExecutionDamageable.TakeHit(9999f, 37, HitEffectsScript.HitEffect.RedExecution);
        }

        // Borrowed time cancels the death presentation set up in Start and reopens boss death,
        // input and pausing.
        if (player.PetalsBorrowedTimeIsActive)
        {
            player.gameMaster.inGameHUDcg.alpha = 1f;
            player.gameMaster.playerDeathBlackPanel.SetActive(false);
            player.gameMaster.deathCamera.SetActive(false);
            player.playerSpriteRenderer.sortingLayerName = "Player";
            GameMaster.BossCanDie = true;
            GameMaster.GameplayInputsAreActive = true;
            GameMaster.gameCanBePaused = true;
            GameMaster.gameMasterStaticRef.MoveBossHealthBarToPosition(true);
            GameMaster.gameMasterStaticRef.MoveClockToPosition(true);
            FindObjectOfType<MusicManagerScript>().ResumeMusic();
        }

        if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.nullKami && FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().StartMusic();
        }

        // Detached from its parent so it no longer moves with it.
        transform.parent = null;
    }

    public void DestroyThisIfPossible()
    {
        if (gameObject != null)
        {
            // Deactivates the object rather than destroying it.
            gameObject.SetActive(false);
        }
    }
}
