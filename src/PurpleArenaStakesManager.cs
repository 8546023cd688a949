/*
 * Runs a row of stake traps. StartStakesAntecipation picks which stakes to activate around a
 * target x, then schedules StartStakesAttack after a delay to trigger every stake that is still
 * active. StartOverclockStakes and EndOverclockStakes run a separate mode. It starts a looping
 * sound on followPlayerObj, shows particles and a hitbox, and sends every stake into
 * OverclockAttack; ending it stops the sound and triggers all stakes. The static counter is reset
 * to zero each time stakes are picked, so each of the three static sound methods plays at most
 * once per round, in the order anticipation, rise, retract, however often they are called.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurpleArenaStakesManager : MonoBehaviour
{
    [SerializeField]
    public PurpleArenaStakeScript[] stakeArray;
    [SerializeField] private GameObject overclockParticles;
    [SerializeField] private GameObject overclockHitbox;
    [SerializeField] private GameObject followPlayerObj;
    private FMOD.Studio.EventInstance loopSoundInstance;

    /// <summary>
    /// Scratch buckets that are refilled on every StartStakesAntecipation call; stakes are removed
    /// from them as they are picked at random.
    /// </summary>
    private List<PurpleArenaStakeScript> nearTargetList = new List<PurpleArenaStakeScript>();
    private List<PurpleArenaStakeScript> distantFromTargetList = new List<PurpleArenaStakeScript>();

    /// <summary>
    /// Shared round counter for the sound methods: 0 before the anticipation sound, 1 after it, 2
    /// after rise, 3 after retract. Only StartStakesAntecipation resets it.
    /// </summary>
    public static int staticCounter;

    private void OnEnable()
    {
        overclockParticles.SetActive(false);
        followPlayerObj.SetActive(false);
    }

    public void EndOverclockStakes()
    {
        // The loop sound fades out while every stake is triggered below.
        loopSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        for (int i = 0; i < stakeArray.Length; i++)
        {
            // Every stake is triggered here whether or not its GameObject is active, unlike
            // StartStakesAttack.
            stakeArray[i].SetTrigger();
        }
        overclockParticles.SetActive(false);
        overclockHitbox.SetActive(false);
    }

    public void StartOverclockStakes()
    {
        loopSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleArenaTrapStakes_Level10Loop);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSoundInstance, followPlayerObj, false);
        followPlayerObj.SetActive(true);
        loopSoundInstance.start();

        overclockParticles.SetActive(true);
        overclockHitbox.SetActive(true);
        for (int i = 0; i < stakeArray.Length; i++)
        {
            // Even indices get 1 and odd indices get 2, so neighbours alternate: five stakes
            // receive 1, 2, 1, 2, 1.
            if (i % 2 == 0)
            {
                stakeArray[i].OverclockAttack(1);
            }
            else
            {
                stakeArray[i].OverclockAttack(2);
            }
        }

    }

    public void StartStakesAttack()
    {
        for (int i = 0; i < stakeArray.Length; i++)
        {
            // Only stakes whose GameObject is active are triggered.
            if (stakeArray[i].gameObject.activeSelf)
            {
                stakeArray[i].SetTrigger();
            }
        }
    }

    /// <summary>
    /// Example: targetX 0, stakes at x -1.5, -0.1, 0.2, 1 and 3, nearPlayerMaxDistanceX 1.2,
    /// maxNumberOfNearActivations 2, total 3. -0.1 is within 0.25, so it is activated and one near
    /// slot is left. 0.2 and 1 go to the near list, while -1.5 and 3 go to the distant list. One
    /// random near stake is then activated (total drops to 2), and both distant stakes follow
    /// (total drops to 0). That makes four activations, because the stake under the target uses a
    /// near slot but not the total.
    /// </summary>
    public void StartStakesAntecipation(float targetX, float delayForAttack, float nearPlayerMaxDistanceX, int maxNumberOfNearActivations, int totalNumberOfStakesActivated)
    {
        nearTargetList.Clear();
        distantFromTargetList.Clear();
        bool alreadyHasOneActiveAround = false;
        int numberOfStakesToActivate = totalNumberOfStakesActivated;
        int numberOfStakesToActivateNearby = maxNumberOfNearActivations;

        for (int i = 0; i < stakeArray.Length; i++)
        {
            // Only the first stake within 0.25 of targetX is activated directly. Later stakes that
            // close fall through to the near bucket.
            if (!alreadyHasOneActiveAround && numberOfStakesToActivateNearby > 0 && Mathf.Abs(stakeArray[i].transform.position.x - targetX) <= 0.25f)
            {
                alreadyHasOneActiveAround = true;
                numberOfStakesToActivateNearby--;
                stakeArray[i].Activate();
            }
            else if (Mathf.Abs(stakeArray[i].transform.position.x - targetX) <= nearPlayerMaxDistanceX)
            {
                nearTargetList.Add(stakeArray[i]);
            }
            else
            {
                distantFromTargetList.Add(stakeArray[i]);
            }
        }

        int arrayLength = nearTargetList.Count;
        int randomArrayNum;
        // The loop runs the starting count of times and draws each index from the shrinking list.
        // Once a quota reaches zero, the remaining iterations do nothing.
        for (int i = 0; i < arrayLength; i++)
        {
            randomArrayNum = Random.Range(0, nearTargetList.Count);
            if (numberOfStakesToActivateNearby > 0 && numberOfStakesToActivate > 0)
            {
                numberOfStakesToActivateNearby--;
                numberOfStakesToActivate--;
                nearTargetList[randomArrayNum].Activate();
                nearTargetList.RemoveAt(randomArrayNum);
            }
        }
        arrayLength = distantFromTargetList.Count;
        for (int i = 0; i < arrayLength; i++)
        {
            randomArrayNum = Random.Range(0, distantFromTargetList.Count);
            if (numberOfStakesToActivate > 0)
            {
                numberOfStakesToActivate--;
                distantFromTargetList[randomArrayNum].Activate();
                distantFromTargetList.RemoveAt(randomArrayNum);
            }
        }

        // The counter is reset before the attack is scheduled so the anticipation sound of this
        // round can play again.
        staticCounter = 0;
        Invoke("StartStakesAttack", delayForAttack);

    }

    /// <summary>
    /// Plays at the player's virtual position, and only when the counter is 0, so repeated calls in
    /// the same round stay silent.
    /// </summary>
    public static void PlayStakeAntecipationSound()
    {
        if (staticCounter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleArenaTrapStakes_Antecipation, BossPurple.mainBossPurple.Player.playerPositionVirtual.position);
            staticCounter++;
        }
    }
    public static void PlayStakeRiseSound()
    {
        if (staticCounter == 1)
        {
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleArenaTrapStakes_Rise, BossPurple.mainBossPurple.Player.playerPositionVirtual.position);
            staticCounter++;
        }
    }
    public static void PlayStakeRetractSound()
    {
        if (staticCounter == 2)
        {
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleArenaTrapStakes_Retract, BossPurple.mainBossPurple.Player.playerPositionVirtual.position);
            staticCounter++;
        }
    }
}
