/*
 * Plays the intro before the fight. Enter disables gameplay input, starts the player's arena entry
 * cinematic and starts the intro music at the boss's virtual position. A coroutine enables the
 * note animations once the music is actually playing. LogicUpdate syncs those animations to the
 * music timeline, allows one head stomp, and after introMusicDuration starts the thanking
 * animation. A later action event during thanking kills the boss. Exit stops the intro music and
 * loads the boss music.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using DG.Tweening;
using FMOD.Studio;

public class BossPinkIntroState : BossPinkState
{
    bool canBeHeadStomped;
    int counter;
    /// <summary>
    /// Static, so it is shared by all instances; Enter resets it to false.
    /// </summary>
    public static bool isThanking;

    /// <summary>
    /// Next note to animate. -1 means the music has not started, so LogicUpdate skips note syncing.
    /// </summary>
    int noteCounter;
    FMOD.Studio.EventInstance shamisenMusic;
    bool noteVariation;

    public BossPinkIntroState(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            // The first action event lets the player's intro animation move on and opens the head
            // stomp window.
            PlayerIntroState.canTransitionAnimation = true;
            canBeHeadStomped = true;
            counter++;
        }
        else
        {
            if(isThanking)
            {
                // Sets the died-once flag before the killing hit.
                bossPink.PinkDiedOnceAlready = true;
                bossPink.ChangeHealth(-99999);
            }
        }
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

        canBeHeadStomped = false;
        isThanking = false;

        GameMaster.GameplayInputsAreActive = false;
        bossPink.Player.StartPlayerEnterArenaCinematic(1, 1.5f, true);

        counter = 0;

        noteCounter = -1;
        shamisenMusic = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_introMusic);
        shamisenMusic.set3DAttributes(RuntimeUtils.To3DAttributes(bossPink.pinkVirtualPosition));
        shamisenMusic.start();
        bossPink.StartCoroutine(WaitForMusicStart());
    }

    private IEnumerator WaitForMusicStart()
    {
        // The short wait gives the event time to begin before its playback state is polled.
        yield return new WaitForSeconds(0.05f);

        PLAYBACK_STATE state;
        do
        {
            shamisenMusic.getPlaybackState(out state);
            // Polls once per frame until the music reports PLAYING, then enables note syncing.
            yield return null;
        } while (state != PLAYBACK_STATE.PLAYING);

        noteCounter = 0;
    }

    public override void Exit()
    {
        base.Exit();

        bossPink.Anim.ResetTrigger("music1");
        bossPink.Anim.ResetTrigger("music2");

        // Only a valid instance is stopped, and it fades out instead of cutting off.
        if (shamisenMusic.isValid()) shamisenMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        if (Object.FindObjectOfType<MusicManagerScript>() != null)
        {
            // The boss music is chosen by the current kami's index into the music array.
            Object.FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if(!isThanking)
        {
            if (Time.time >= startTime + bossPinkData.introMusicDuration)
            {
                bossPink.Anim.SetTrigger("trigger");
                isThanking = true;

                bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);
                // During thanking the boss is a trigger and cannot be hit.
                bossPink.CanTakeHit = false;
            }
            // test the headstomp
            else if (canBeHeadStomped && bossPink.Player.StateMachine.CurrentState == bossPink.Player.HeadStompState)
            {
                canBeHeadStomped = false;
                bossPink.ChangeHealth(-999);
            }
        }

        // play note animations
        shamisenMusic.getTimelinePosition(out int workInt);
        // The timeline position comes in milliseconds and is converted to seconds.
        float workTime = (float)workInt / 1000.0f;
        
        // A note fires up to 0.1 s before its converted time.
        if (noteCounter >= 0 && noteCounter < bossPinkData.introMusicNoteDelays.Length && workTime >= ConvertWeirdTime(bossPinkData.introMusicNoteDelays[noteCounter]) - 0.1f)
        {
            PlayNoteAnimation();

            // Skips every note already reached, so several passed notes give one animation, not a
            // burst.
            while (noteCounter < bossPinkData.introMusicNoteDelays.Length && workTime >= ConvertWeirdTime(bossPinkData.introMusicNoteDelays[noteCounter]) - 0.1f)
            {
                noteCounter++;
            }
        }
    }

    /// <summary>
    /// Treats the fractional part as a count out of 60. For example, 1.30 gives 1 + 30 / 60 = 1.5.
    /// </summary>
    private float ConvertWeirdTime(float weirdTime)
    {
        int intTime = (int)weirdTime;
        float decimals = weirdTime - intTime;
        decimals = (decimals * 100) / 60f;

        return (intTime + decimals);
    }

    private void PlayNoteAnimation()
    {
        // Alternates between the two note triggers on each call.
        if(noteVariation)
        {
            bossPink.Anim.SetTrigger("music1");
        }
        else
        {
            bossPink.Anim.SetTrigger("music2");
        }

        noteVariation = !noteVariation;
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Holds the boss still for the whole intro.
        bossPink.SetVelocityZero();
    }
}
