/*
 * Runs the statue intro camera in one of three ways: a plain camera switch once any kami is
 * defeated, a hover-and-zoom tween otherwise, or a longer first-cutscene sequence. In that
 * sequence, other code writes clap progress into the static field, ClapComplete starts the second
 * video, StartStatueIngameCutscene hovers the camera, KamiEyesLightLogic lights the eyes one by
 * one, and EndStatueIngameCutscene fades the scene back and restores objects and materials.
 * Distance and light tweens are kept in two slots, and each slot is killed before it is reused.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;
using UnityEngine.Rendering.Universal;

public class StatueIntroCameraScript : MonoBehaviour
{
    [SerializeField] private GameObject cameraFocusObj, defaultStatueCamera;
    [SerializeField] public GameObject hoverCamera;
    [SerializeField] private GameObject statueZoomOutObj;
    [SerializeField] private float startPositionY = 16.6f, endPositionY = 1f, tweenDuration = 4f;
    [SerializeField] private float startCameraDistance = 25f, finalCameraDistance = 10f;
    /// <summary>
    /// Framing transposer of the hover camera, fetched once in Awake; its m_CameraDistance is the
    /// value the zoom tweens drive.
    /// </summary>
    private CinemachineFramingTransposer vcam;
    [SerializeField] private GameObject basicTutorialInputsObj;
    [SerializeField] private ChangeZposScript statuesZPosScript;
    [SerializeField] private GameObject firstCutsceneDisabledObjs, firstCutsceneEnabledObjs;
    [SerializeField] private Light2D firstCutsceneLight;
    [SerializeField] private FadeTextScript[] kamiEyesLights;
    /// <summary>
    /// Entry n is the kamiEyesLights index lit at step n, so it needs at least as many valid
    /// indices as kamiEyesLights has entries.
    /// </summary>
    [SerializeField] private int[] kamiEyesLightOrderArray;
    [SerializeField] private GameObject clapInputTutorialObj;
    [SerializeField] private UnityEngine.UI.Image clapProgressImage;
    /// <summary>
    /// Clap progress written by other code and copied into clapProgressImage each frame while
    /// waiting; it is static, so Awake resets it to 0 on each load.
    /// </summary>
    public static float firstCutsceneClapProgress;
    [SerializeField] private float firstCutsceneStartPositionY = 16.6f, firstCutsceneEndPositionY = 1f;
    [SerializeField] private float firstCutsceneStartCameraDistance = 25f, firstCutsceneFinalCameraDistance = 10f, firstCutsceneTweenDuration = 2f;
    [SerializeField] private float kamiEyesLightsDelayBetween = 0.7f, kamiEyesLightDelayToEndCutscene = 2f, firstCutsceneLastHoverDelay = 2f;
    private bool isWaitingForClap = false;

    //Objects to fade
    [SerializeField] private FadeTextScript[] firstCutsceneObjsToFade;

    //Objects to be reactivated at the end
    [SerializeField] private GameObject[] firstCutsceneObjsToReactivateAfterEnd;

    //Material changes
    [SerializeField] SpriteRenderer[] firstCutsceneMaterialsToChangeAfterEnd;
    [SerializeField] private Material firstCutsceneMaterial, defaultMaterial;

    [SerializeField] private GameObject[] knotFires;

    /// <summary>
    /// Slot 1 holds a camera-distance or light-intensity tween and slot 2 the delayed final zoom,
    /// so EndStatueIngameCutscene can run both at once.
    /// </summary>
    private Tween currentTween1 = null;
    private Tween currentTween2 = null;

    private void Awake()
    {
        vcam = hoverCamera.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineFramingTransposer>();
        firstCutsceneClapProgress = 0;
    }

    /// <summary>
    /// Kill with its default argument stops the tween without firing OnComplete, so that slot's
    /// cleanup callback is skipped.
    /// </summary>
    private void KillCurrentTweenIfNotNull1()
    {
        if (currentTween1 != null)
        {
            currentTween1.Kill();
        }
    }

    private void KillCurrentTweenIfNotNull2()
    {
        if (currentTween2 != null)
        {
            currentTween2.Kill();
        }
    }

    public void StatueCameraCutscene(bool firstCutscene)
    {
        if(DataSingleton.defeatedKamiList.Count > 0)
        {
            defaultStatueCamera.SetActive(true);
            statueZoomOutObj.SetActive(true);
            PlayerIntroState.canPressAnyButtonToLeaveIntro = true;
        }
        else if (firstCutscene)
        {
            // First cutscene: leaving the intro is blocked, objects swap sets, faded and
            // later-restored objects are hidden, and listed sprites move to the cutscene material
            // on Front Background until the end restores them.
            PlayerIntroState.canPressAnyButtonToLeaveIntro = false;
            firstCutsceneDisabledObjs.SetActive(false);
            firstCutsceneEnabledObjs.SetActive(true);
            firstCutsceneLight.gameObject.SetActive(true);

            for(int i = 0; i < firstCutsceneObjsToFade.Length; i++)
            {
                firstCutsceneObjsToFade[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < firstCutsceneObjsToReactivateAfterEnd.Length; i++)
            {
                firstCutsceneObjsToReactivateAfterEnd[i].SetActive(false);
            }

            for (int i = 0; i < firstCutsceneMaterialsToChangeAfterEnd.Length; i++)
            {
                firstCutsceneMaterialsToChangeAfterEnd[i].material = firstCutsceneMaterial;
                firstCutsceneMaterialsToChangeAfterEnd[i].sortingLayerName = "Front Background";
            }

            for (int i = 0; i < kamiEyesLights.Length; i++)
            {
                kamiEyesLights[i].gameObject.SetActive(false);
            }
            
            for(int i = 0; i < knotFires.Length; i++)
            {
                // Only the knot fire at index 5 stays lit here; ActivateAllKnotFires can light the
                // rest.
                if (i == 5) knotFires[i].SetActive(true);
                else knotFires[i].SetActive(false);
            }

            GameMaster.playerStaticRef.anim.SetInteger("introModifier", 2);
            clapInputTutorialObj.SetActive(true);
            isWaitingForClap = true;

            defaultStatueCamera.GetComponent<VirtualCameraScript>().MoveToFollowPositionAndActivate();
            hoverCamera.SetActive(false);
        }
        else
        {
            // Normal intro: statues go to z 0.2 while the focus object drops and the camera
            // distance shrinks, with the defaults from 16.6 to 1 and from 25 to 10 over 4 s.
            statuesZPosScript.InstantlyChangeZposTo(0.2f);
            cameraFocusObj.transform.position = new Vector3(cameraFocusObj.transform.position.x, startPositionY, 0);
            cameraFocusObj.transform.DOMoveY(endPositionY, tweenDuration).SetEase(Ease.InOutQuad);
            vcam.m_CameraDistance = startCameraDistance;
            hoverCamera.SetActive(true);
            KillCurrentTweenIfNotNull1();
            currentTween1 = DOTween.To(() => vcam.m_CameraDistance, x => vcam.m_CameraDistance = x, finalCameraDistance, tweenDuration)
            .SetEase(Ease.InOutQuad)
            .OnComplete(() => {
                currentTween1 = null;
                statueZoomOutObj.SetActive(true);
                PlayerIntroState.canPressAnyButtonToLeaveIntro = true;
                defaultStatueCamera.SetActive(true);
                hoverCamera.SetActive(false);
                basicTutorialInputsObj.SetActive(true);
                statuesZPosScript.InstantlyChangeZposTo(0f);
            });
        }
    }

    private void Update()
    {
        if (isWaitingForClap)
        {
            clapProgressImage.fillAmount = firstCutsceneClapProgress;
        }
    }

    public void FadeClapInput()
    {
        clapInputTutorialObj.SetActive(false);
    }

    /// <summary>
    /// Ends the clap wait, leaving the progress image at its last value, and hands off to the video
    /// player's second cutscene.
    /// </summary>
    public void ClapComplete()
    {
        isWaitingForClap = false;
        FindObjectOfType<VideoPlayerScript>().PlaySecondCutscene();
    }

    public void ActivateAllKnotFires()
    {
        for (int i = 0; i < knotFires.Length; i++)
        {
            knotFires[i].SetActive(true);
        }
    }

    public void StartStatueIngameCutscene()
    {
        FadeClapInput();

        //Camera hover
        hoverCamera.SetActive(true);
        cameraFocusObj.transform.position = new Vector3(cameraFocusObj.transform.position.x, firstCutsceneStartPositionY, 0);
        cameraFocusObj.transform.DOMoveY(firstCutsceneEndPositionY, tweenDuration).SetEase(Ease.InOutQuad);
        vcam.m_CameraDistance = firstCutsceneStartCameraDistance;
        KillCurrentTweenIfNotNull1();
        currentTween1 = DOTween.To(() => vcam.m_CameraDistance, x => vcam.m_CameraDistance = x, firstCutsceneFinalCameraDistance, tweenDuration)
        .SetEase(Ease.InOutQuad)
        .OnComplete(() => {
            currentTween1 = null;
            // The eye lights and the end timer start together and overlap: with the defaults,
            // lights come on at 0, 0.7, 1.4 and 2.1 s, while the end runs at 2 s and later lights
            // keep appearing.
            currentKamiEyesLightIndex = 0;
            KamiEyesLightLogic();

            FindObjectOfType<VideoPlayerScript>().ReleaseCutsceneAudioInstance();
            Invoke("EndStatueIngameCutscene", kamiEyesLightDelayToEndCutscene);
        });
    }

    private int currentKamiEyesLightIndex = 0;
    /// <summary>
    /// Plays a sound and lights the eye picked by the order array, then reschedules itself by name
    /// until the counter reaches kamiEyesLights.Length.
    /// </summary>
    public void KamiEyesLightLogic()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiEyesLight, Camera.main.transform.position);
        kamiEyesLights[kamiEyesLightOrderArray[currentKamiEyesLightIndex]].ActivateObj();
        currentKamiEyesLightIndex++;
        if(currentKamiEyesLightIndex < kamiEyesLights.Length)
        {
            Invoke("KamiEyesLightLogic", kamiEyesLightsDelayBetween);
        }
    }

    public void EndStatueIngameCutscene()
    {
        // In demo mode knot fires 0 to 2 stay lit; every other fire fades, and the eye light at
        // the same index, where one exists, is set to regress.
        if(DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
        {
            for (int i = 0; i < knotFires.Length; i++)
            {
                if (i != 0 && i != 1 && i != 2)
                {
                    if(i < kamiEyesLights.Length) kamiEyesLights[i].SetIsRegressingToTrue();
                    knotFires[i].GetComponent<Animator>().SetTrigger("fade");
                }
            }
        }
        FindObjectOfType<HubLoadManagerScript>().backBlackOverlay.SetDontPlayAutomatically(false);
        
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiStatueAboveLights, Camera.main.transform.position);
        // Restores the hidden objects and fades in the listed ones while the cutscene light dims
        // to 0 over firstCutsceneTweenDuration and is then switched off.
        firstCutsceneDisabledObjs.SetActive(true);
        for (int i = 0; i < firstCutsceneObjsToFade.Length; i++)
        {
            firstCutsceneObjsToFade[i].ActivateObj();
        }

        KillCurrentTweenIfNotNull1();
        currentTween1 = DOTween.To(() => firstCutsceneLight.intensity, x => firstCutsceneLight.intensity = x, 0, firstCutsceneTweenDuration)
        .SetEase(Ease.InOutCubic)
        .OnComplete(() => {
            currentTween1 = null;
            firstCutsceneLight.gameObject.SetActive(false);
        });

        // The final zoom back to endPositionY and finalCameraDistance waits
        // firstCutsceneLastHoverDelay seconds, so the camera holds on the lit statue first.
        cameraFocusObj.transform.DOMoveY(endPositionY, tweenDuration).SetDelay(firstCutsceneLastHoverDelay).SetEase(Ease.InOutQuad);
        KillCurrentTweenIfNotNull2();
        currentTween2 = DOTween.To(() => vcam.m_CameraDistance, x => vcam.m_CameraDistance = x, finalCameraDistance, tweenDuration).SetDelay(firstCutsceneLastHoverDelay)
        .SetEase(Ease.InOutQuad)
        .OnComplete(() => {
            currentTween2 = null;
            // After the zoom, the first-cutscene changes are reverted: objects return, sprites get
            // defaultMaterial on Enemy And Platforms, and the player animator and tutorial inputs
            // resume.
            statueZoomOutObj.SetActive(true);
            for (int i = 0; i < firstCutsceneObjsToReactivateAfterEnd.Length; i++)
            {
                firstCutsceneObjsToReactivateAfterEnd[i].SetActive(true);
            }
            for (int i = 0; i < firstCutsceneMaterialsToChangeAfterEnd.Length; i++)
            {
                firstCutsceneMaterialsToChangeAfterEnd[i].material = defaultMaterial;
                firstCutsceneMaterialsToChangeAfterEnd[i].sortingLayerName = "Enemy And Platforms";
            }
            firstCutsceneEnabledObjs.SetActive(false);

            GameMaster.playerStaticRef.anim.SetTrigger("trigger");
            hoverCamera.SetActive(false);
            basicTutorialInputsObj.SetActive(true);
            statuesZPosScript.InstantlyChangeZposTo(0f);
            FindObjectOfType<HubLoadManagerScript>().fogsFadeScript.enabled = false;
            // Stores skipIntro as 1 in the persistent data and sets the static flag, so later
            // loads skip this intro.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["skipIntro"] = "1";
            GameMaster.ShouldSkipIntro = true;

            //Kami will nag player at every load if not found
            if(!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead"))
            {
                FindObjectOfType<FloatingHeadSpawnerScript>().SpawnFloatingHead();
            }
        });
    }
}
