/*
 * Rotates through credit sections, holding each one for its entry in creditSectionHoldTimeArray,
 * measured in real time so timeScale has no effect. Any button press advances one section through
 * a one-shot InputSystem listener, which is re-armed 0.6 s of real time later. The two arrays
 * share one index, so the hold-time array must be at least as long as the section array.
 */
using RoboRyanTron.Unite2017.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.UI;

public class MenuCreditsScript : MonoBehaviour
{
    [SerializeField]
    private FadeTextScript[] creditSectionArray;
    [SerializeField]
    private float[] creditSectionHoldTimeArray;

    private int currentIndex;

    private float lastUpdateTime;

    private bool alreadySubscribed;

    /// <summary>
    /// Handle for the one-shot listener; it is disposed on disable and destroy, so presses stop
    /// reaching this object.
    /// </summary>
    private IDisposable _inputListener;

    private void OnEnable()
    {
        currentIndex = 0;
        lastUpdateTime = Time.realtimeSinceStartup;
        // Cleared so the call below subscribes again after an earlier disable.
        alreadySubscribed = false;
        AllowButtonPressToEndAnimation();
        for (int i = 0; i < creditSectionArray.Length; i++)
        {
            if (i == currentIndex)
            {
                creditSectionArray[i].gameObject.SetActive(true);
                // The first section starts fully shown instead of fading in.
                creditSectionArray[i].SetFadeCurveTimeToEnd();
            }
            else
            {
                if (creditSectionArray[i].gameObject.activeSelf)
                {
                    creditSectionArray[i].gameObject.SetActive(false);
                }
            }
        }
        // Loads every fallback font while the credits are shown; OnDisable restores the normal
        // one.
        FindObjectOfType<LanguageScript>().EnteredCreditsMenu();
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup >= lastUpdateTime + creditSectionHoldTimeArray[currentIndex])
        {
            Advance();
        }
    }

    public void AllowButtonPressToEndAnimation()
    {
        if (!alreadySubscribed)
        {
            alreadySubscribed = true;
            // CallOnce removes the listener after the first press, and the coroutine then calls Aa
            // to subscribe again.
            _inputListener = InputSystem.onAnyButtonPress.CallOnce(ctrl => { Advance(); StartCoroutine(DelayedAction()); });
        }
    }

    IEnumerator DelayedAction()
    {
        yield return new WaitForSecondsRealtime(0.6f);
        Aa();
    }

    private void OnDisable()
    {
        _inputListener?.Dispose();
        CancelInvoke("Aa");
        for (int i = 0; i < creditSectionArray.Length; i++)
        {
            creditSectionArray[i].gameObject.SetActive(false);
        }
        LanguageScript foundLanguageScript = FindObjectOfType<LanguageScript>();
        if (foundLanguageScript != null)
        {
            foundLanguageScript.ExitedCreditsMenu();
        }
    }
    private void OnDestroy()
    {
        _inputListener?.Dispose();
    }
    private void Aa()
    {
        alreadySubscribed = false;
        AllowButtonPressToEndAnimation();
    }
    private void Advance()
    {
        lastUpdateTime = Time.realtimeSinceStartup;
        // Wraps back to the first section after the last one.
        if (currentIndex < creditSectionArray.Length - 1)
        {
            currentIndex++;
        }
        else
        {
            currentIndex = 0;
        }
        for (int i = 0; i < creditSectionArray.Length; i++)
        {
            if (i == currentIndex)
            {
                creditSectionArray[i].ActivateObj();
            }
            else
            {
                if (creditSectionArray[i].gameObject.activeSelf)
                {
                    // Only sections that are still active are told to regress, so hidden ones are
                    // left alone.
                    creditSectionArray[i].SetIsRegressingToTrue();
                }
            }
        }
    }
}
