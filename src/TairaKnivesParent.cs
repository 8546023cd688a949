/*
 * Runs one knife attack as a state machine in Update: it enables one knife holder per surge and
 * re-spreads the holders around the ring, and once the surge limit is reached it starts the
 * anticipation, then shoots the knives one at a time and schedules the cast trigger on the
 * attacking hand. The whole ring also spins every frame in the attacking hand's direction.
 * EndKnives, called from the boss, fades the knives still shown, stores the next surge limit and
 * schedules DeactivateParent, which resets every knife and disables this object.
 */
using UnityEngine;
using DG.Tweening;

public class TairaKnivesParent : MonoBehaviour
{
    /// <summary>
    /// Surge limit read by Update: that many surges enable knives and the next one starts the
    /// anticipation. EndKnives writes it, so it carries into the next activation.
    /// </summary>
    public static int currentMaxKnives;

    [SerializeField] TairaKnife[] tairaKnives;
    [SerializeField] TairaBossScript tairaBoss;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] GameObject antecipationParticles;

    private Vector3 currentTarget;
    private Vector2 directionVector;
    private int spawnedKnives;
    private float lastKnifeSurge;
    private int direction;
    private bool isAntecipating;

    public Tween currentRotationTween;

    public static TairaKnife currentKnife;

    private bool ending;

    private void OnEnable()
    {
        // Index 0 gives -1 and 1 gives 1; any other index keeps the previous activation's
        // direction.
        if (tairaBoss.attackingHandIndex == 0)
        {
            direction = -1;
        } else if (tairaBoss.attackingHandIndex == 1)
        {
            direction = 1;
        }

        ending = false;
        isAntecipating = false;
        // Backdating by 99 seconds lets the first surge fire on the first Update when the surge
        // delay is under 99.
        lastKnifeSurge = Time.time - 99;
        spawnedKnives = 0;
        for (int i = 0; i < tairaKnives.Length; i++)
        {
            tairaKnives[i].transform.parent.gameObject.SetActive(false);
        }

        antecipationParticles.SetActive(false);
    }

    private void Update()
    {
        if (!ending) //Means Last Knife Spawned
        {
            //Shoot all spawned knives
            if (isAntecipating)
            {
                //Shoot All
                if (Time.time >= lastKnifeSurge + tairaBoss.tairaData.knivesAntecipationDuration)
                {
                    lastKnifeSurge = Time.time;

                    //Last child is always the first to be spawned
                    tairaKnives[spawnedKnives - 1].Shoot();
                    spawnedKnives--;
                    if (spawnedKnives <= 0)
                    {
                        ending = true;

                        //Invoke Cast Triggers On Hand
                        Invoke("CallSetCastTriggerOnAttackingHand", tairaBoss.tairaData.knivesDelayToEndAfterLast);

                        if (tairaBoss.handArray[tairaBoss.attackingHandIndex].isAttacking)
                        {
                            tairaBoss.handArray[tairaBoss.attackingHandIndex].FadeCastLoopParticles();
                        }
                    }
                }
            }

            //Start Next Surge
            else if (spawnedKnives < currentMaxKnives + 1 && Time.time >= lastKnifeSurge + tairaBoss.tairaData.knivesDelayBetweenSurges)
            {
                lastKnifeSurge = Time.time;

                //Last Knife
                if (spawnedKnives == currentMaxKnives)
                {
                    //Activate Thunder Sound
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_knivesActivationSound, transform.position);

                    //Activate Antecipation
                    antecipationParticles.SetActive(true);
                    isAntecipating = true;

                    for (int i = 0; i < spawnedKnives; i++)
                    {
                        tairaKnives[i].Antecipation();
                    }
                } else
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_knivesSurgeSound, transform.position);
                    currentKnife = tairaKnives[spawnedKnives];
                    currentKnife.transform.parent.gameObject.SetActive(true);

                    spawnedKnives++;

                    //Get new angle for all knives
                    //Animate parent
                    if (spawnedKnives > 1)
                    {
                        for (int i = 1; i < tairaKnives.Length; i++)
                        {
                            // Integer division: with three knives and direction 1, holder 1 goes
                            // to 120 × 2 = 240 and holder 2 to 120, while holder 0 keeps its
                            // rotation.
                            float newZ = (360 / spawnedKnives) * (spawnedKnives - i) * direction;

                            // Only the last tween started is kept here, and whichever finishes
                            // clears it and currentKnife.
                            currentRotationTween = tairaKnives[i].transform.parent.DOLocalRotate(new Vector3(0, 0, newZ), tairaBoss.tairaData.knivesSurgeTimeToPosition, RotateMode.Fast).SetEase(Ease.OutSine).OnComplete(() =>
                            {
                                currentRotationTween = null;
                                currentKnife = null;
                            });
                        }
                    }
                }
            }
        }

        //Rotate during all effects
        transform.Rotate(0, 0, tairaBoss.tairaData.knivesParentIdleRotationSpeed * direction * Time.deltaTime);
    }

    private void CallSetCastTriggerOnAttackingHand()
    {
        // Clearing other pending invokes of this method makes the cast trigger fire once.
        CancelInvoke(nameof(CallSetCastTriggerOnAttackingHand));

        tairaBoss.handArray[tairaBoss.attackingHandIndex].SetCastTrigger();
    }

    //Called By TairaBossScript (Attack Start)
    public void EndKnives()
    {
        //Play Fade Animation on All Activated knives
        for (int i = 0; i < tairaKnives.Length; i++)
        {
            if (tairaKnives[i].gameObject.activeInHierarchy)
            {
                tairaKnives[i].Fade();
            }
        }

        ending = true;

        //Cancel Animation Trigger in case Of shooting
        CancelInvoke(nameof(CallSetCastTriggerOnAttackingHand));

        //Deactivate Parent End Last Knife Fade
        Invoke("DeactivateParent", tairaBoss.tairaData.knivesFadeCurve.keys[tairaBoss.tairaData.knivesFadeCurve.keys.Length - 1].time);

        tairaBoss.SetKnivesCooldown();

        // Ending with 3 knives still counted gives a limit of 2 for the next activation.
        currentMaxKnives = spawnedKnives - 1;
    }

    //Called By attack (end of Attack)
    public void DeactivateParent()
    {
        //Resets Parent
        for (int i = 0; i < tairaKnives.Length; i++)
        {
            tairaKnives[i].Deactivate();
        }

        gameObject.SetActive(false);
    }
}
