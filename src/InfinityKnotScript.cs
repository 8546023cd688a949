/*
 * Shows a row of fires for the infinity knot and heals the player who touches it. The statue
 * variant hides the fire of each defeated kami. In the demo, it also hides every fire except
 * WHITE, RED and BLUE. The middle variant hides its fires if its own kami is still undefeated.
 * Update then turns them on one at a time, faster at higher boss fight levels. OnEnable also sends
 * the fire count to the global audio parameter.
 */
using UnityEngine;

public class InfinityKnotScript : MonoBehaviour
{
    [SerializeField]
    public GameObject[] fireballObjArray;
    [SerializeField]
    private bool statueInfinityKnot;
    [SerializeField]
    private int thisKnotKamiIndex;
    [SerializeField]
    private int forcedNumberOfFires;
    readonly float delayBetweenFireSpawns = 0.25f;
    readonly float maxDelayMultiplierByFireCount = 0.5f;
    private float lastFireActivationTime = 0;
    private int currentFireIndex = 0;
    private float currentDelayBetweenFireSpawns = 0;

    void OnEnable()
    {
        currentFireIndex = 0;
        int numberOfFires;

        //statue variant
        if (statueInfinityKnot) 
        {
            //we deactivate the already-defeated kamis' knots
            for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
            {
                // Fires are indexed by the kami enum value, so the array order must match the
                // enum.
                fireballObjArray[(int)DataSingleton.defeatedKamiList[i]].SetActive(false);
            }

            //we deactivate all those knots in the Demo
            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
            {
                for (int i = 0; i < fireballObjArray.Length; i++)
                {
                    if (i != (int)DataSingleton.Kami.WHITE && i != (int)DataSingleton.Kami.RED && i != (int)DataSingleton.Kami.BLUE)
                    {
                        fireballObjArray[i].SetActive(false);
                    }
                }
            }
        }
        //middle knots variant
        else if(!DataSingleton.defeatedKamiList.Contains((DataSingleton.Kami)thisKnotKamiIndex))
        {
            for (int i = 0; i < fireballObjArray.Length; i++)
            {
                fireballObjArray[i].SetActive(false);
            }
            // The spawn delay shrinks as the boss fight level goes from 1 to 10. At level 1 it is
            // 0.25 s, at 5.5 it is 0.25 × 0.75 = 0.1875 s, and at 10 or more it is 0.125 s,
            // because InverseLerp clamps.
            currentDelayBetweenFireSpawns = delayBetweenFireSpawns * Mathf.Lerp(1, maxDelayMultiplierByFireCount, Mathf.InverseLerp(1, 10, DataSingleton.BossFightLevel));
            lastFireActivationTime = Time.time;
            currentFireIndex = 0;
        }

        if (statueInfinityKnot)
        {
            // For example, with 3 kamis defeated, the statue reports 7 fires.
            numberOfFires = 10 - DataSingleton.defeatedKamiList.Count;
        }
        else
        {
            if (forcedNumberOfFires > 0)
                numberOfFires = forcedNumberOfFires;
            else
                numberOfFires = DataSingleton.defeatedKamiList.Count;
        }
        AudioSingletonScript.Instance.SetGlobalParameterByName("knot_fire_number", numberOfFires);
    }

    private void Update()
    {
        if (!statueInfinityKnot)
        {
            // Activation continues until the index reaches the larger of BossFightLevel and
            // forcedNumberOfFires. The array must hold at least that many fires.
            if (currentFireIndex < DataSingleton.BossFightLevel || currentFireIndex < forcedNumberOfFires)
            {
                if (Time.time >= lastFireActivationTime + currentDelayBetweenFireSpawns)
                {
                    //we activate the next one
                    lastFireActivationTime = Time.time;
                    // Only one fire turns on per delay interval. The timestamp resets on each one,
                    // so the spacing stays even.
                    fireballObjArray[currentFireIndex].SetActive(true);
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.knotFire, transform.position);
                    currentFireIndex++;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Healing happens only when the player is below maximum health, so touching the knot at
        // full health does nothing.
        if(collision.CompareTag("PlayerTag") && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth < GameMaster.playerStaticRef.PlayerHealth.PlayerMaxHealth)
        {
            if (GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
            {
                // Borrowed time ends before healing, and the pink gem HUD and petals indicator go
                // back to their inactive state.
                GameMaster.playerStaticRef.EndPetalsBorrowedTime();
                FindObjectOfType<PlayerSkillsHudManagerScript>().pinkGemAnimator.gameObject.SetActive(true);
                GameMaster.gameMasterStaticRef.PetalsActivationHudChange(false);
            }
            PlayerHealth.greenHeal = false;
            GameMaster.playerStaticRef.PlayerHealth.ChangePlayerHealth(999, true);
        }
    }
}
