/*
 * Fades a map section's sprites out or back in along an inspector AnimationCurve, evaluated
 * against the time since the transition started. Awake records the sprites to drive and their
 * starting alphas in two parallel lists, which RemoveSpriteFromList keeps aligned.
 * FadeAllChildrenObjects and SurgeAllChildrenObjects set the state and start time, and Update
 * applies the alpha each frame. Reversing mid-transition shifts the start time, so the new
 * transition does not restart from the beginning. A finished fade raises endFadeEvent and
 * deactivates the object; a finished surge raises endSurgeEvent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MapSectionScript : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve animationCurve;

    /// <summary>
    /// Built from animationCurve in Awake and sampled at the current alpha to rescale the start
    /// time when a transition reverses.
    /// </summary>
    private AnimationCurve inverseAnimationCurve;

    /// <summary>
    /// Switched off at the start of a fade and on at the start of a surge, with no alpha animation.
    /// </summary>
    [SerializeField]
    private GameObject[] objectsToBeInstantlyActivatedAndDeactivated;
    [SerializeField]
    private SpriteRenderer[] deactivatedSpriteRenderersToBeIncluded;
    [SerializeField]
    private SpriteRenderer[] activatedSpriteRenderersToBeExcluded;

    /// <summary>
    /// Parallel to spriteDefaultAlphasList: index i in one list matches index i in the other.
    /// </summary>
    private List<SpriteRenderer> spriteRenderersList = new List<SpriteRenderer>();
    private List<float> spriteDefaultAlphasList = new List<float>();

    private float timeActivated;
    private Color color;
    private float alpha;
    private bool isFading;
    private bool isSurging;

    public UnityEvent endSurgeEvent;
    public UnityEvent endFadeEvent;

    public void RemoveSpriteFromList(SpriteRenderer spriteRenderer)
    {
        if (spriteRenderersList.Contains(spriteRenderer))
        {
            // Removes the alpha at the same index before the renderer, so both lists stay aligned.
            int index = spriteRenderersList.IndexOf(spriteRenderer);
            spriteDefaultAlphasList.RemoveAt(index);
            spriteRenderersList.Remove(spriteRenderer);
        }
    }

    private void Awake()
    {
        SpriteRenderer[] spriteRenderersArray = GetComponentsInChildren<SpriteRenderer>(true);
        spriteRenderersList.Clear();
        spriteDefaultAlphasList.Clear();
        // Renderers listed in the inspector are added even when inactive. Child renderers are
        // added only when their own GameObject is active and they are not in the exclusion list.
        for (int i = 0; i < deactivatedSpriteRenderersToBeIncluded.Length; i++)
        {
            spriteRenderersList.Add(deactivatedSpriteRenderersToBeIncluded[i]);
        }
        for (int i = 0; i < spriteRenderersArray.Length; i++)
        {
            if (spriteRenderersArray[i].gameObject.activeSelf)
            {
                if (activatedSpriteRenderersToBeExcluded.Length == 0 || !activatedSpriteRenderersToBeExcluded.Contains(spriteRenderersArray[i]))
                {
                    spriteRenderersList.Add(spriteRenderersArray[i]);
                }
            }
        }
        for (int i = 0; i < spriteRenderersList.Count; i++)
        {
            // Each sprite's starting alpha becomes its ceiling, and animation never raises it
            // above this value.
            spriteDefaultAlphasList.Add(spriteRenderersList[i].color.a);
        }
        inverseAnimationCurve = GameMaster.ReturnInverseAnimationCurve(animationCurve);
    }

    private void OnEnable()
    {
        GameObject[] arr = objectsToBeInstantlyActivatedAndDeactivated;
        for(int i = 0; i < arr.Length; ++i)
        {
            GameObject so = arr[i];
            if(!so.activeSelf)
                so.SetActive(true);
        }
    }

    private void OnDisable()
    {
        // Clearing both flags means a section turned off mid-transition is idle when enabled
        // again.
        isFading = false;
        isSurging = false;
        GameMaster.playerStaticRef.KillPlayerDecoyIfPossible();
    }

    private void Update()
    {
        if (isFading)
        {
            // The fade uses the curve directly: a curve going from 1 at t=0 to 0 at t=0.5 brings
            // the sprites to alpha 0 half a second after the fade starts.
            alpha = animationCurve.Evaluate(Time.time - timeActivated);
            for (int i = 0; i < spriteRenderersList.Count; i++)
            {
                if (spriteRenderersList[i].gameObject.activeInHierarchy)
                {
                    color = new Color(spriteRenderersList[i].color.r, spriteRenderersList[i].color.g, spriteRenderersList[i].color.b, Mathf.Clamp(alpha, 0, spriteDefaultAlphasList[i]));
                    spriteRenderersList[i].color = color;
                }
            }
            // The fade ends only when the curve returns exactly 0; the event fires before the
            // object turns itself off.
            if (alpha == 0)
            {
                endFadeEvent?.Invoke();

                isFading = false;
                gameObject.SetActive(false);
            }
        }
        else if (isSurging)
        {
            // The surge mirrors the same curve, with alpha = |curve - 1|, so a curve value of 0.25
            // gives alpha 0.75. It ends when alpha reaches exactly 1.
            alpha = Mathf.Abs(animationCurve.Evaluate(Time.time - timeActivated) - 1);
            for (int i = 0; i < spriteRenderersList.Count; i++)
            {
                if (spriteRenderersList[i].gameObject.activeInHierarchy)
                {
                    color = new Color(spriteRenderersList[i].color.r, spriteRenderersList[i].color.g, spriteRenderersList[i].color.b, Mathf.Clamp(alpha, 0, spriteDefaultAlphasList[i]));
                    spriteRenderersList[i].color = color;
                }
            }
            if (alpha == 1)
            {
                endSurgeEvent?.Invoke();

                isSurging = false;
            }
        }
    }

    public void FadeAllChildrenObjects()
    {
        if (!isFading)
        {
            for (int i = 0; i < objectsToBeInstantlyActivatedAndDeactivated.Length; i++)
            {
                objectsToBeInstantlyActivatedAndDeactivated[i].SetActive(false);
            }
            if (!isSurging)
            {
                timeActivated = Time.time;
            }
            else
            {
                // Reversing a surge blends the start time between the old start and now, weighted
                // by 1 minus the inverse curve at the current alpha. A weight of 0.75 moves it
                // three quarters of the way to now.
                timeActivated = Mathf.Lerp(timeActivated, Time.time, 1 - inverseAnimationCurve.Evaluate(alpha));
            }
            isSurging = false;
            isFading = true;
        }
    }

    public void SurgeAllChildrenObjects()
    {
        if (!isSurging)
        {
            // Reactivated first so Update runs again; OnEnable also switches the instant objects
            // on.
            gameObject.SetActive(true);
            if (!isFading)
            {
                timeActivated = Time.time;
            }
            else
            {
                // Reversing a fade uses the inverse curve value itself as the weight.
                timeActivated = Mathf.Lerp(timeActivated, Time.time, inverseAnimationCurve.Evaluate(alpha));
            }
            for (int i = 0; i < objectsToBeInstantlyActivatedAndDeactivated.Length; i++)
            {
                if (!objectsToBeInstantlyActivatedAndDeactivated[i].activeSelf)
                {
                    objectsToBeInstantlyActivatedAndDeactivated[i].SetActive(true);
                }
            }
            isFading = false;
            isSurging = true;
        }
    }

    /// <summary>
    /// Skips the animation: each sprite whose own GameObject is active goes straight to its
    /// recorded alpha (Clamp of 1 to that ceiling), and endSurgeEvent fires at once. isSurging is
    /// never set here.
    /// </summary>
    public void InstantSurgeAllChildrenObjects()
    {
        if (!isSurging)
        {
            gameObject.SetActive(true);
            isFading = false;
            for (int i = 0; i < objectsToBeInstantlyActivatedAndDeactivated.Length; i++)
            {
                objectsToBeInstantlyActivatedAndDeactivated[i].SetActive(true);
            }
            for (int i = 0; i < spriteRenderersList.Count; i++)
            {
                if (spriteRenderersList[i].gameObject.activeSelf)
                {
                    color = new Color(spriteRenderersList[i].color.r, spriteRenderersList[i].color.g, spriteRenderersList[i].color.b, Mathf.Clamp(1, 0, spriteDefaultAlphasList[i]));
                    spriteRenderersList[i].color = color;
                }
            }

            endSurgeEvent?.Invoke();
        }
    }
}
