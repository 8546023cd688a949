/*
 * Slides the menu camera along x between a save-slots position and a history position with
 * DOTween, one move at a time. Each move's duration scales with the distance still to travel.
 * Input tips are hidden during the move, and the matching button is selected when it ends.
 * OnDisable kills any running tween and snaps the camera back to the slots position, so the menu
 * reopens there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SlotsAndHistoryMenuScript : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private Transform cameraObj;

    [SerializeField] private float slotsCameraPositionX;
    [SerializeField] private float historyCameraPositionX;

    [SerializeField] private float maximumTweenDuration;

    [SerializeField] private GameObject selectInputTipObj;
    [SerializeField] private GameObject returnInputTipObj;

    [SerializeField] private Transform particlesParentObj;

    [SerializeField] private Button historyButton;
    [SerializeField] private Button slotsButton;
    /// <summary>
    /// Only one tween runs at a time; it is killed before a new one starts and cleared when it
    /// completes or when the object is disabled.
    /// </summary>
    private Tween currentTween;
    /// <summary>
    /// Set while a tween runs; both move methods ignore calls until OnComplete clears it.
    /// </summary>
    private bool isMoving;
    private Vector3 workVector;

    #endregion VARIABLES

    private void Awake()
    {
        isMoving = false;
    }

    private void OnDisable()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }

        isMoving = false;

        if (selectInputTipObj != null)
        {
            selectInputTipObj.SetActive(true);
        }

        if (returnInputTipObj != null)
        {
            returnInputTipObj.SetActive(true);
        }

        if (cameraObj != null)
        {
            workVector.Set(slotsCameraPositionX, cameraObj.position.y, cameraObj.position.z);
            cameraObj.position = workVector;
        }
    }

    private void Update()
    {
    }

    public void MoveCameraToSlotsPosition()
    {
        if (!isMoving)
        {
            returnInputTipObj.SetActive(false);
            isMoving = true;

            if (currentTween != null)
            {
                currentTween.Kill();
                currentTween = null;
            }

            // Scales maximumTweenDuration by the fraction of the full slots-to-history span still
            // to cover. For example, a span of 10 with the camera 5 away gives about 0.5 of the
            // maximum, and the -0.01 lower bound keeps a zero distance from giving exactly zero.
            float duration = maximumTweenDuration *
                             Mathf.InverseLerp(-0.01f, Mathf.Abs(historyCameraPositionX - slotsCameraPositionX),
                                 Mathf.Abs(cameraObj.position.x - slotsCameraPositionX));

            currentTween = cameraObj.DOMoveX(slotsCameraPositionX, duration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                isMoving = false;
                selectInputTipObj.SetActive(true);
                returnInputTipObj.SetActive(true);
                slotsButton.Select();
                currentTween = null;
            });
        }
    }

    public void MoveCameraToHistoryPosition()
    {
        if (!isMoving)
        {
            returnInputTipObj.SetActive(false);
            isMoving = true;

            if (currentTween != null)
            {
                currentTween.Kill();
                currentTween = null;
            }

            float duration = maximumTweenDuration *
                             Mathf.InverseLerp(-0.01f, Mathf.Abs(historyCameraPositionX - slotsCameraPositionX),
                                 Mathf.Abs(cameraObj.position.x - historyCameraPositionX));

            currentTween = cameraObj.DOMoveX(historyCameraPositionX, duration).SetEase(Ease.InOutSine)
                .OnComplete(() =>
                    {
                        isMoving = false;
                        // At the history position the select tip stays hidden while the return tip
                        // comes back.
                        selectInputTipObj.SetActive(false);
                        returnInputTipObj.SetActive(true);
                        historyButton.Select();
                        currentTween = null;
                    }
                );
        }
    }
}
