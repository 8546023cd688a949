/*
 * Drives a blackout effect around the player, and enabling it fades in an arc and grows an inner
 * circle as a warning. DebuffActivation then checks range and that the player is not dashing. On
 * success it starts an audio snapshot, reparents the effect onto followObj and expands the circles
 * until the object disables itself; otherwise DebuffFailed shrinks the effect away. Update hides
 * the circles while the game is paused and, when the boss cannot die, cuts the effect short
 * through InterruptBlackout. OnDisable stops the snapshot and kills any tweens still running.
 */
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;

public class PlayerJadeBlackout : MonoBehaviour
{
    [SerializeField] private GameObject innerCircle, smoothingArc, solidBlackCircle, followObj;
    [SerializeField] private SpriteRenderer arcSpriteRenderer;

    /// <summary>
    /// Each tween handle is cleared in its own completion callback, so a non-null value means that
    /// tween is still running and OnDisable must kill it.
    /// </summary>
    private Tween innerCircleTween, movementTween, solidBlackCircleTween, colorTween;
    private BossCrimson bossCrimson;
    private EventInstance snapshotInstance;
    /// <summary>
    /// Holds the last pause state Update saw, so the circles are toggled only when that state
    /// changes.
    /// </summary>
    private bool gamePaused;
    private bool blackoutInterrupted;

    private void Awake()
    {
        bossCrimson = FindObjectOfType<BossCrimson>();
    }
    
    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.jade_Blackout_Open, transform.position);
        
        gamePaused = false;
        blackoutInterrupted = false;
        
        smoothingArc.SetActive(false);
        innerCircle.SetActive(true);
        solidBlackCircle.SetActive(false);

        // The solid circle starts at the warning scale, so when activation switches it on it grows
        // from the warning size up to the max scale.
        solidBlackCircle.transform.localScale = Vector2.one * bossCrimson.bossCrimsonData.blackoutAntecipationCircleScale;
        arcSpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(arcSpriteRenderer.color, 0);
        colorTween = arcSpriteRenderer.DOColor(GameMaster.ReturnColorWithTargetOpacity(arcSpriteRenderer.color, 1), bossCrimson.bossCrimsonData.blackoutAntecipationGrowDuration).SetEase(Ease.OutCirc).OnComplete(delegate
        {
            colorTween = null;
        });

        innerCircle.transform.localScale = Vector2.zero;
        innerCircleTween = innerCircle.transform.DOScale(bossCrimson.bossCrimsonData.blackoutAntecipationCircleScale, bossCrimson.bossCrimsonData.blackoutAntecipationGrowDuration).SetEase(Ease.OutSine).OnComplete(delegate
        {
            innerCircleTween = null;
        });
    }

    private void Update()
    {
        // While the boss cannot die the blackout is interrupted once; the half-second expand tween
        // then runs to completion.
        if (!GameMaster.BossCanDie)
        {
            if (!blackoutInterrupted)
            {
                blackoutInterrupted = true;
                InterruptBlackout();
            }
        }
        else if (!gamePaused && GameMaster.gameIsPaused)
        {
            gamePaused = true;
            
            innerCircle.SetActive(false);
            solidBlackCircle.SetActive(false);
        }
        else if (gamePaused && !GameMaster.gameIsPaused)
        {
            gamePaused = false;
            
            innerCircle.SetActive(true);

            // The solid circle is shown again only if the debuff had been activated, which is when
            // smoothingArc is on.
            if (smoothingArc.activeSelf)
            {
                solidBlackCircle.SetActive(true);
            }
        }
    }

    public void DebuffFailed()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.jade_Blackout_Close, transform.position);
        
        colorTween = arcSpriteRenderer.DOColor(GameMaster.ReturnColorWithTargetOpacity(arcSpriteRenderer.color, 0), bossCrimson.bossCrimsonData.blackoutAntecipationGrowDuration).SetEase(Ease.OutCirc).OnComplete(delegate
        {
            colorTween = null;
        });
                
        // The handle is nulled before the object disables itself, so OnDisable does not kill the
        // tween that is completing.
        innerCircleTween = innerCircle.transform.DOScale(0, bossCrimson.bossCrimsonData.blackoutAntecipationGrowDuration).SetEase(Ease.Linear).OnComplete(delegate
        {
            innerCircleTween = null;
            gameObject.SetActive(false);
        });
    }
    
    public void DebuffActivation()
    {
        // The debuff applies only within the maximum distance of the player's virtual position and
        // when the player's current state is not the dash state; anything else runs DebuffFailed.
        if (Vector2.Distance(transform.position, GameMaster.playerStaticRef.playerPositionVirtual.position) <= bossCrimson.bossCrimsonData.blackoutMaxPlayerDistanceToDebuff && GameMaster.playerStaticRef.StateMachine.CurrentState != GameMaster.playerStaticRef.DashState)
        {  
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.jade_Blackout_Cast, transform.position);

            // The snapshot instance is created once and reused on later activations while it stays
            // valid.
            if (!snapshotInstance.isValid())
            {
                snapshotInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.jade_Blackout_Snapshot);
            }
            
            RuntimeManager.AttachInstanceToGameObject(snapshotInstance, gameObject);
            snapshotInstance.start();
            
            // Growth runs in two stages: a quick step to the warning scale plus the added scale,
            // then an InExpo swell to the max scale over the debuff duration. After that the
            // effect detaches from followObj, hides it and disables itself.
            innerCircleTween = innerCircle.transform.DOScale(bossCrimson.bossCrimsonData.blackoutAntecipationCircleScale + bossCrimson.bossCrimsonData.blackoutActivationAddedScale, bossCrimson.bossCrimsonData.blackoutSolidCircleGrowDuration).SetEase(Ease.OutSine).OnComplete(delegate
            {
                innerCircleTween = innerCircle.transform.DOScale(bossCrimson.bossCrimsonData.blackoutSolidCircleMaxScale, bossCrimson.bossCrimsonData.blackoutDebuffDuration).SetEase(Ease.InExpo).OnComplete(delegate
                {
                    innerCircleTween = null;
                    transform.parent = null;
                    followObj.SetActive(false);
                    gameObject.SetActive(false);
                });
            });

            // Parenting to followObj and tweening the local position to zero slides the effect
            // onto the followed object and keeps it there afterward.
            followObj.SetActive(true);
            transform.parent = followObj.transform;
            
            movementTween = transform.DOLocalMove(Vector2.zero, bossCrimson.bossCrimsonData.blackoutActivationGrowDuration).SetEase(Ease.InOutSine).OnComplete(delegate
            {
                movementTween = null;
            });
            
            solidBlackCircle.SetActive(true);
            smoothingArc.SetActive(true);
            
            solidBlackCircleTween = solidBlackCircle.transform.DOScale(bossCrimson.bossCrimsonData.blackoutSolidCircleMaxScale, bossCrimson.bossCrimsonData.blackoutSolidCircleGrowDuration).SetEase(Ease.Linear).OnComplete(delegate
            {
                solidBlackCircleTween = null;
            });
        }
        else
        {
            DebuffFailed();
        }
    }
    
    public void InterruptBlackout()
    {
        // Any running growth is killed so that the 0.5-second expansion to max scale replaces it.
        // It ends the same way as the activation path.
        if (innerCircleTween != null)
        {
            innerCircleTween.Kill();
        }
        
        innerCircleTween = innerCircle.transform.DOScale(bossCrimson.bossCrimsonData.blackoutSolidCircleMaxScale, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
        {
            innerCircleTween = null;
            transform.parent = null;
            followObj.SetActive(false);
            gameObject.SetActive(false);
        });
    }
    
    private void OnDisable()
    {
        if (snapshotInstance.isValid())
        {
            snapshotInstance.stop(STOP_MODE.ALLOWFADEOUT);
        }
        
        if (innerCircleTween != null)
        {
            innerCircleTween.Kill();
            innerCircleTween = null;
        }
        
        if (colorTween != null)
        {
            colorTween.Kill();
            colorTween = null;
        }

        if (movementTween != null)
        {
            movementTween.Kill();
            movementTween = null;
        }

        if (solidBlackCircleTween != null)
        {
            solidBlackCircleTween.Kill();
            solidBlackCircleTween = null;
        }
    }
}
