/*
 * Animates one eye in a wall: its pupil follows the nearest enemy target while that target is near
 * the parent object, and the eye blinks shut when the target moves away. Follow distances are
 * measured from WallEyesParentScript's position with its start and end thresholds, while the pupil
 * angle comes from this eye's own position. A saved "npcWallEyesState" of 3, or a call to
 * EyePopOut, empties the eye and stops all tracking. Blinks are coroutines stepping through four
 * sprites, and the pupil moves by DOTween tweens, each killed before a new one starts.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.SceneManagement;


public class WallEyeScript : MonoBehaviour
{
    [SerializeField] private WallEyesParentScript wallEyesParentScript;
    [SerializeField] private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Must hold at least four sprites, since the coroutines index up to 3.
    /// </summary>
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Sprite emptyEyeSprite;
    /// <summary>
    /// Pupil radius in local units before scaling by the eye's local scale.
    /// </summary>
    [SerializeField] private float maxPupilOffset = 0.03f;
    /// <summary>
    /// Seconds per unit of local distance, not a fixed duration.
    /// </summary>
    [SerializeField] private float pupilMoveDuration = 1;
    /// <summary>
    /// Smaller changes are ignored so the tween is not restarted every frame.
    /// </summary>
    [SerializeField] private float pupilMinOffsetToMove = 0.01f;
    [SerializeField] private GameObject eyeParticleObj;
    [SerializeField] private GameObject pupil;
    public Vector2 CurrentPupilOffset = new Vector2(0,0);
    Vector2 currentTarget;
    private Tween currentTween;
    [SerializeField] private float animationFrameHoldTime = 0.1f;
    [SerializeField] private float openEyeMaxRandomStartDelay = 0.2f;

    private float angle;
    
    //Sprite index: 0 == open, 1 == half-open, 2 == closed, 3 == half-close
    private bool eyeIsClosed = false;
    /// <summary>
    /// eyeIsClosed starts false, so a distant target makes the first Update run the close
    /// animation.
    /// </summary>
    private bool eyeIsEmpty = false;

    private void OnEnable()
    {
        eyeParticleObj.SetActive(false);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        //If the state is 3, it means the eye is empty
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcWallEyesState"))
        {
            // Compared as text, so only the exact string "3" empties the eye.
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWallEyesState"] == 3.ToString())
            {
                eyeIsEmpty = true;
                pupil.SetActive(false);
                spriteRenderer.sprite = emptyEyeSprite;
                return;
            }
        }
        eyeIsEmpty = false;
        pupil.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (!eyeIsEmpty)
        {
            //EXTRA PLAYER TARGET LOGIC
            if (GameMaster.CurrentTargetForEnemiesList.Count > 1)
            {
                for (int i = 0; i < GameMaster.CurrentTargetForEnemiesList.Count; i++)
                {
                    // i == 0 seeds currentTarget, so last frame's value is never compared against.
                    if (i == 0 ||Vector2.Distance(GameMaster.CurrentTargetForEnemiesList[i].position, transform.position) < Vector2.Distance(currentTarget, transform.position))
                    {
                        currentTarget = GameMaster.CurrentTargetForEnemiesList[i].position;
                    }
                }
            }
            else
            {
                // The target list must hold at least one entry here.
                currentTarget = GameMaster.CurrentTargetForEnemiesList[0].position;
            }
            
            //EYE MOVEMENT LOGIC
            if (Vector2.Distance(wallEyesParentScript.transform.position, currentTarget) < wallEyesParentScript.targetMinDistanceToEndFollow)
            {
                if (eyeIsClosed && Vector2.Distance(wallEyesParentScript.transform.position, currentTarget) <= wallEyesParentScript.targetMinDistanceToStartFollow)
                {
                    eyeIsClosed = false;
                    // Stopping coroutines first keeps a half-played close from overwriting the
                    // opening sprites.
                    StopAllCoroutines();
                    StartCoroutine(OpenEyeCoroutine());
                }

                if (!eyeIsClosed)
                {
                    // Angle in radians from this eye to the target.
                    angle = Mathf.Atan2(currentTarget.y - transform.position.y, currentTarget.x - transform.position.x);
                    // Example: a target straight to the right gives angle 0, so with
                    // maxPupilOffset 0.03 and scale 1 the offset is (0.03, 0).
                    CurrentPupilOffset.Set((maxPupilOffset * Mathf.Cos(angle)) * transform.localScale.x, (maxPupilOffset * Mathf.Sin(angle)) * transform.localScale.y);
                     
                    
                    if (Vector2.Distance(pupil.transform.localPosition, CurrentPupilOffset) >= pupilMinOffsetToMove)
                    {
                        // Killing the running tween stops two tweens driving the pupil at once; a
                        // local distance of 0.02 with pupilMoveDuration 1 gives a 0.02 s tween.
                        KillCurrentTween();
                        // The duration scales with the local distance from the pupil to the offset
                        // point.
                        currentTween = pupil.transform.DOLocalMove(CurrentPupilOffset,Vector2.Distance(pupil.transform.localPosition, CurrentPupilOffset )*pupilMoveDuration).SetEase(Ease.OutSine).OnComplete(() => currentTween = null);
                    }
                }
            }
            else if (!eyeIsClosed)
            {
                // Set before starting the coroutine so the close runs only once per departure.
                eyeIsClosed = true;
                StopAllCoroutines();
                StartCoroutine(CloseEyeCoroutine());
            }
        }
    }

    /// <summary>
    /// Nothing here clears eyeIsEmpty, so the eye stays empty for this instance.
    /// </summary>
    public void EyePopOut()
    {
        eyeIsEmpty = true;
        pupil.SetActive(false);
        eyeParticleObj.SetActive(true);
        spriteRenderer.sprite = emptyEyeSprite;
        StopAllCoroutines();
    }

    #region ANIMATIONS
    
    public void CloseEye()
    {
        // Shows only the half-open frame; no flags or coroutines change.
        spriteRenderer.sprite = sprites[1];
    }
    private IEnumerator CloseEyeCoroutine()
    {
        pupil.SetActive(true);
        spriteRenderer.sprite = sprites[0];
        // A random wait of 0 to openEyeMaxRandomStartDelay seconds staggers eyes that share these
        // values.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0,openEyeMaxRandomStartDelay));
        spriteRenderer.sprite = sprites[1];
        yield return new WaitForSeconds(animationFrameHoldTime);
        spriteRenderer.sprite = sprites[2];
        pupil.SetActive(false);
    }

    
    private IEnumerator OpenEyeCoroutine()
    {
        spriteRenderer.sprite = sprites[2];
        pupil.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(0,openEyeMaxRandomStartDelay));
        // Mirror of closing: the pupil reappears on the half-close frame.
        spriteRenderer.sprite = sprites[3];
        pupil.SetActive(true);
        yield return new WaitForSeconds(animationFrameHoldTime);
        spriteRenderer.sprite = sprites[0];
    }

    #endregion
    
    #region TWEEN CONTROL

    public void KillCurrentTween()
    {
        // OnComplete nulls the reference, so finished tweens are not killed again.
        if (currentTween != null)
        {
            currentTween.Kill();
        }
    }

    #endregion
    
}
