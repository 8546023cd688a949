/*
 * Plays the retry-lost animation while NumberOfRetriesLeft is zero or more. On enable it spaces
 * NumberOfRetriesLeft + 1 balls evenly around a circle and shows that count. After
 * delayToUpdateRetries it resets the ring's rotation, redraws it with NumberOfRetriesLeft balls
 * and shows that number, or a localised last-chance text at zero. A second equal delay hides all
 * balls and the text. Meanwhile the number fades in, then fades out after delayForNumberToFade,
 * and the ring rotates on the frames in between.
 */
using UnityEngine;
using TMPro;

public class DeathRetriesScript : MonoBehaviour {
    
    [SerializeField] private TMP_Text targetNumberText;
    [SerializeField] private string[] numberArray;
    [SerializeField] private GameObject[] ballArray;
    [SerializeField] private GameObject rotatingObj;
    [SerializeField] private float kanjiFontSize = 9;
    [SerializeField] private float lastChanceFontSize = 4;
    [SerializeField] private string lastChanceStringKey = "LAST CHANCE-key";
    [SerializeField] private float ballDistanceFromCenter = 3;
    [SerializeField] private float rotatingSpeed = 50;
    [SerializeField] private float delayToUpdateRetries = 1.5f;
    [SerializeField] private float delayForNumberToFade = 1.3f; //it has to be lower than the delayToUpdateRetries
    [SerializeField] private AnimationCurve numberFadeInCurve;
    [SerializeField] private AnimationCurve numberFadeOutCurve;

    private float curveTime;

    private Vector2 workVector;

    private float startTime;
    private bool alreadyUpdated;
    private float currentAngle;
    private bool numberIsFading;
    private bool ended;

    private void OnEnable() {

        if (DataSingleton.NumberOfRetriesLeft >= 0) {

            alreadyUpdated = false;
            ended = false;
            numberIsFading = false;
            startTime = Time.time;
            curveTime = 0;
            // 90 degrees puts the first ball straight above the centre.
            currentAngle = 90;
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.retries_Down, Camera.main.transform.position);

            for (int i = 0; i < ballArray.Length; i++) {

                if (i < DataSingleton.NumberOfRetriesLeft + 1) {

                    workVector.Set(ballDistanceFromCenter * Mathf.Cos(currentAngle * Mathf.Deg2Rad), ballDistanceFromCenter * Mathf.Sin(currentAngle * Mathf.Deg2Rad));
                    ballArray[i].transform.localPosition = workVector;
                    // Integer division: with 2 retries left, three balls sit at 90, 210 and 330
                    // degrees; with 6 left, 360/7 truncates to 51, so the seven balls leave a
                    // slightly wider last gap.
                    currentAngle += 360 / (DataSingleton.NumberOfRetriesLeft + 1);
                    ballArray[i].SetActive(true);
                }
                else {

                    ballArray[i].SetActive(false);
                }
            }

            // Reads index NumberOfRetriesLeft + 1, so numberArray needs at least
            // NumberOfRetriesLeft + 2 entries; balls beyond ballArray.Length are not drawn.
            targetNumberText.text = numberArray[DataSingleton.NumberOfRetriesLeft + 1];
        }
    }

    private void Update() {

        if (DataSingleton.NumberOfRetriesLeft >= 0) {

            curveTime += Time.deltaTime;

            if (!numberIsFading && Time.time >= startTime + delayForNumberToFade) {

                numberIsFading = true;
                // Zeroed so numberFadeOutCurve is evaluated from its start.
                curveTime = 0;
            }

            if (numberIsFading) {

                targetNumberText.alpha = numberFadeOutCurve.Evaluate(curveTime);
            }
            else {

                targetNumberText.alpha = numberFadeInCurve.Evaluate(curveTime);
            }
            
            if (!alreadyUpdated && (Time.time >= startTime + delayToUpdateRetries)) {

                curveTime = 0;

                alreadyUpdated = true;
                numberIsFading = false;
                // Restarted so the hide step below waits another delayToUpdateRetries from here.
                startTime = Time.time;
                rotatingObj.transform.rotation = Quaternion.Euler(Vector3.zero);
                currentAngle = 90;

                for (int i = 0; i < ballArray.Length; i++) {

                    if (i < DataSingleton.NumberOfRetriesLeft) {

                        workVector.Set(ballDistanceFromCenter * Mathf.Cos(currentAngle * Mathf.Deg2Rad), ballDistanceFromCenter * Mathf.Sin(currentAngle * Mathf.Deg2Rad));
                        ballArray[i].transform.localPosition = workVector;
                        // Only reached when NumberOfRetriesLeft is above zero, so the division
                        // never sees zero; with 1 left, a single ball sits at 90 degrees.
                        currentAngle += 360 / (DataSingleton.NumberOfRetriesLeft);
                        ballArray[i].SetActive(true);
                    }
                    else {

                        ballArray[i].SetActive(false);
                    }
                }

                if (DataSingleton.NumberOfRetriesLeft != 0) {

                    targetNumberText.fontSize = kanjiFontSize;
                    targetNumberText.text = numberArray[DataSingleton.NumberOfRetriesLeft];
                }
                else {

                    targetNumberText.fontSize = lastChanceFontSize;
                    targetNumberText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(lastChanceStringKey);
                }
            }
            else if (alreadyUpdated && !ended && (Time.time >= startTime + delayToUpdateRetries)) {

                ended = true;

                for (int i = 0; i < ballArray.Length; i++) {
                    
                    ballArray[i].SetActive(false);
                }

                targetNumberText.alpha = 0;
            }
            else {

                // Also runs after ended, so the emptied ring keeps turning while the object stays
                // enabled.
                rotatingObj.transform.Rotate(0, 0, rotatingSpeed * Time.deltaTime);
            }
        }
    }
}
