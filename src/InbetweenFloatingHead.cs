/*
 * Drives a floating head that shows the player's remaining retries as balls circling it. When
 * retries are absorbed it flashes and speeds the circle up. In one Demo-mode case it instead grabs
 * the player and flies off to load another scene. OnEnable chooses between the two setups by
 * toggling triggers, sorting layers and the animator's grab flag. Update runs two independent
 * curve timers, one brightening the sprites for a flash and one scaling the ring's spin.
 */
using UnityEngine;
using DG.Tweening;

public class InbetweenFloatingHead : MonoBehaviour
{
    /// <summary>
    /// Extra brightness added on top of the flash value for the retry ring only, so the ring reads
    /// lighter than the head sprites.
    /// </summary>
    [SerializeField] float retryRingAddedColorValue = 0.2f;
    [SerializeField] SpriteRenderer[] spriteRenderers;
    [SerializeField] SpriteRenderer retryRingSpriteRenderer;
    [SerializeField] AnimationCurve flashCurve;
    [SerializeField] GameObject absorbParticles;
    [SerializeField] float delayForFlash = 1f;
    [SerializeField] string defaultLayer;
    [SerializeField] string catchPlayerLayerBack;
    [SerializeField] string catchPlayerLayerFront;
    [SerializeField] GameObject openCapeTrigger;
    [SerializeField] GameObject catchPlayerTrigger;
    [SerializeField] GameObject absorbEnergyTrigger;
    [SerializeField] Animator anim;
    [SerializeField] GameObject[] ballArray;
    [SerializeField] GameObject rotatingObj;
    [SerializeField] float flyAddedHeight = 7f;
    [SerializeField] float flyDuration = 0.5f;
    [SerializeField] AnimationCurve ballAccelerateCurve;
    [SerializeField] GameObject takeOffParticlesObj;
    [SerializeField] float rotatingSpeed = 20f;
    [SerializeField] float ballDistanceFromCenter = 0.185f;
    /// <summary>
    /// Seconds elapsed on ballAccelerateCurve; Flash resets it, and Update compares it with the
    /// curve's last key time to end the speed-up.
    /// </summary>
    float accelerateCurveTime = 0f;
    float curveTime;
    bool isFlashing;
    Color workColor;
    bool isAccelerated;
    /// <summary>
    /// Time.time when SetCatchLayerFront last ran; it is static, so it is read without an instance.
    /// </summary>
    public static float starttime;
    Tween currentTween;

    private void OnEnable()
    {
        // Grab branch: in Demo mode with exactly one boss left before victory, the head is set up
        // to catch the player instead of showing retries. It returns early, so the ball ring below
        // is not laid out.
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.defeatedKamiList.Count == DataSingleton.TotalNumberOfBossesForVictory - 1)
        {
            anim.SetBool("grab", true);
            SetCatchLayerBack();
            openCapeTrigger.SetActive(true);
            catchPlayerTrigger.SetActive(true);
            absorbEnergyTrigger.SetActive(false);
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].color = Color.white;
            }
            retryRingSpriteRenderer.gameObject.SetActive(false);
            return;
        }

        anim.SetBool("grab", false);
        SetDefaultLayer();
        openCapeTrigger.SetActive(false);
        catchPlayerTrigger.SetActive(false);
        absorbEnergyTrigger.SetActive(true);

        float ballTotalAngle = 90;
        Vector2 newPosition = Vector2.zero;
        int amountOfRetriesLeft;
        // On enable the ball count is the retry count less one, or less two in Demo mode after two
        // defeats; Flash later lays out the full NumberOfRetriesLeft.
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.defeatedKamiList.Count >= 2)
        {
            amountOfRetriesLeft = DataSingleton.NumberOfRetriesLeft - 2;
        }
        else
        {
            amountOfRetriesLeft = DataSingleton.NumberOfRetriesLeft - 1;
        }
        // Balls are spaced evenly on a circle of radius ballDistanceFromCenter, starting at the
        // top (90°). With 3 balls the step is 360 / 3 = 120, giving angles 90, 210 and 330. When
        // the count is zero or negative, no index passes the check, so the division is never
        // reached.
        for (int i = 0; i < ballArray.Length; i++)
        {
            if (i < amountOfRetriesLeft)
            {
                newPosition.Set(ballDistanceFromCenter * Mathf.Cos(ballTotalAngle * Mathf.Deg2Rad), ballDistanceFromCenter * Mathf.Sin(ballTotalAngle * Mathf.Deg2Rad));
                ballArray[i].transform.localPosition = newPosition;
                ballTotalAngle += 360 / amountOfRetriesLeft;
                ballArray[i].SetActive(true);
            }
            else
            {
                ballArray[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        // The flash applies a grey level read from flashCurve, with full alpha, to every head
        // sprite until curveTime passes the curve's last key.
        if (isFlashing)
        {
            curveTime += Time.deltaTime;
            workColor.r = flashCurve.Evaluate(curveTime);
            workColor.g = workColor.r;
            workColor.b = workColor.r;
            workColor.a = 1f;
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].color = workColor;
            }

            // The ring gets the same grey plus retryRingAddedColorValue; for example, a curve
            // value of 0.7 gives 0.9 on the ring with the default 0.2.
            workColor.r += retryRingAddedColorValue;
            workColor.g += retryRingAddedColorValue;
            workColor.b += retryRingAddedColorValue;

            retryRingSpriteRenderer.color = workColor;
            if (curveTime >= flashCurve.keys[flashCurve.keys.Length - 1].time)
            {
                isFlashing = false;
            }
        }

        // During the speed-up the rotation per frame is rotatingSpeed scaled by
        // ballAccelerateCurve; afterwards the ring spins at a plain rotatingSpeed degrees per
        // second.
        if (isAccelerated)
        {
            accelerateCurveTime += Time.deltaTime;
            rotatingObj.transform.Rotate(0f, 0f, rotatingSpeed * Time.deltaTime * ballAccelerateCurve.Evaluate(accelerateCurveTime));
            if (accelerateCurveTime >= ballAccelerateCurve.keys[ballAccelerateCurve.keys.Length - 1].time)
            {
                isAccelerated = false;
            }
        }
        else
        {
            rotatingObj.transform.Rotate(0f, 0f, rotatingSpeed * Time.deltaTime);
        }
    }

    public void SpawnAbsorbParticles()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.retries_Inbetween, transform.position);
        absorbParticles.SetActive(true);
        // Flash is called by name through Invoke after delayForFlash seconds, so renaming Flash
        // breaks this delayed call.
        Invoke("Flash", delayForFlash);
    }

    /// <summary>
    /// Restarts both curve timers and zeroes the ring's rotation so the relaid balls start from the
    /// top, then places one ball per retry left with the same spacing as OnEnable.
    /// </summary>
    public void Flash()
    {
        isFlashing = true;
        isAccelerated = true;
        curveTime = 0f;
        accelerateCurveTime = 0f;
        rotatingObj.transform.rotation = Quaternion.Euler(Vector3.zero);

        float ballTotalAngle = 90;
        Vector2 newPosition = Vector2.zero;
        for (int i = 0; i < ballArray.Length; i++)
        {
            if (i < DataSingleton.NumberOfRetriesLeft)
            {
                newPosition.Set(ballDistanceFromCenter * Mathf.Cos(ballTotalAngle * Mathf.Deg2Rad), ballDistanceFromCenter * Mathf.Sin(ballTotalAngle * Mathf.Deg2Rad));
                ballArray[i].transform.localPosition = newPosition;
                ballTotalAngle += 360 / DataSingleton.NumberOfRetriesLeft;
                ballArray[i].SetActive(true);
            }
            else
            {
                ballArray[i].SetActive(false);
            }
        }
    }

    public void SetDefaultLayer()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingLayerName = defaultLayer;
        }
    }

    /// <summary>
    /// Besides moving the sprites to the front catch layer, this stops gameplay input, zeroes the
    /// player's velocity, fades audio and stamps starttime.
    /// </summary>
    public void SetCatchLayerFront()
    {
        GameMaster.GameplayInputsAreActive = false;
        GameMaster.playerStaticRef.SetVelocityZero();
        AudioSingletonScript.Instance.FadeAllEventInstancesOnList();
        starttime = Time.time;
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingLayerName = catchPlayerLayerFront;
        }
    }

    public void SetCatchLayerBack()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingLayerName = catchPlayerLayerBack;
        }
    }

    public void DisablePlayerSprite()
    {
        GameMaster.playerStaticRef.HidePlayer();
    }

    /// <summary>
    /// Tweens the head up by flyAddedHeight over flyDuration with an ease-in; audio instances are
    /// released and the scene is loaded only after the tween completes, and currentTween is cleared
    /// at that point.
    /// </summary>
    public void FlyAway()
    {
        currentTween = transform.DOMoveY(transform.position.y + flyAddedHeight, flyDuration).SetEase(Ease.InSine).OnComplete(() =>
        {
            currentTween = null;
            AudioSingletonScript.Instance.ReleaseAllEventInstancesOnList();
            LoadJadeScene();
        });
    }

    public void LoadJadeScene()
    {
        // Loads the scene named at index 4 of KamiFightLoader.kamiSceneNameArray.
        GameMaster.gameMasterStaticRef.LoadSceneByName(KamiFightLoader.kamiSceneNameArray[4], true);
    }

    public void SetTrigger()
    {
        anim.SetTrigger("trigger");
    }

    public void PlayTakeOffSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_TakeOff, transform.position);
    }

    public void PlayOpenCapeSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_OnlyOpenCape, transform.position);
    }

    public void ActivateTakeOffParticles()
    {
        takeOffParticlesObj.SetActive(true);
    }
}
