using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering;

public class CyanKanjiParent : MonoBehaviour // Script for the scene object with kanjis for the final attack of this boss
{                                            // (calling a new kanji each certain time and sending them all to pool in the end)
    /// <summary>
    /// Both delays are in seconds and go to Invoke.
    /// </summary>
    [SerializeField] private float delayToStartFade = 1;
    [SerializeField] private float delayToDeactivateAfterFade = 1;

    [SerializeField] private GameObject[] parentObjArray;
    [SerializeField] private Animator[] kanjiArray;
    [SerializeField] private ParticleSystem[] smokeLoopArray; // Ground smoke looping
    [SerializeField] private ParticleSystem smokeAbove;       // Smoke above with lightning
    [SerializeField] private SpriteRenderer lastStrokeSpriteRenderer;
    [SerializeField] private Sprite lastStrokeDefaultSprite;

    private BossCyan bossCyan;

    private int currentKanji;
    private bool isFading;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        isFading = false;
        currentKanji = 0;
        lastStrokeSpriteRenderer.sprite = lastStrokeDefaultSprite;

        // Deactivates all together to then only activate one by one in proper timings

        for (int i = 0; i < parentObjArray.Length; i++)
        {
            parentObjArray[i].SetActive(false);
        }
    }

    private void Update()
    {
        // isFading keeps this from starting the fade again each frame; cancelling the pending
        // Invoke stops it from calling StartFade a second time.
        if(GameMaster.IsFightingBoss == false && isFading == false) // Quick fade thanks to background darkening forced by the forced return to title menu at the end of the boss fight
        {
            CancelInvoke("StartFade");
            StartFade();
            smokeAbove.Stop();
        }
    }

    public void ActivateNextKanji()
    {
        // Each call shows the next kanji; calling again after the last one would index past the
        // array.
        parentObjArray[currentKanji].SetActive(true);

        if (currentKanji == parentObjArray.Length - 1) // Triggers the last one and starts the fade
        {
            // Only the last animator gets the trigger, so kanjiArray and parentObjArray should
            // keep the same order.
            kanjiArray[kanjiArray.Length - 1].SetTrigger("trigger");
            smokeAbove.Stop();
            Invoke("StartFade", delayToStartFade);
        }
        currentKanji++;
    }

    public void StartFade()
    {
        isFading = true;
        for (int i = 0; i < kanjiArray.Length; i++)
        {
            kanjiArray[i].SetTrigger("fade");
        }

        for (int i = 0; i < smokeLoopArray.Length; i++)
        {
            smokeLoopArray[i].Stop();
        }

        // Leaving the fade time before pooling lets the fade animations and the smoke finish.
        Invoke("ReturnToPool", delayToDeactivateAfterFade);
    }

    public void ReturnToPool()
    {
        if (gameObject.activeSelf && bossCyan != null) // Makes sure it doesn't return more than one instance and avoid error when going to the title screen
        {
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }
}
