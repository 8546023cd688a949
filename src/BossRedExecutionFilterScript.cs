using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a UI image's alpha in on enable and out after DeactivateFilter, over timeToAppear seconds
/// each way. Only the alpha changes; the image's RGB is kept.
/// </summary>
public class BossRedExecutionFilterScript : MonoBehaviour
{
    [SerializeField]
    private Image image = null;

    private float startTime;

    [SerializeField]
    private float timeToAppear = 2f;

    private float currentOpacity;

    [SerializeField]
    private float finalOpacity = 0.2f;

    private Color color;
    private bool isRegressing;

    private void OnEnable()
    {
        startTime = Time.time;
        currentOpacity = 0;

        isRegressing = false;
    }

    private void Update()
    {
        // && binds tighter than ||, so this reads as below target, or both above 0 and fading out.
        if (currentOpacity < finalOpacity || currentOpacity > 0 && isRegressing == true)
        {

            if(!isRegressing)
            {
                // With timeToAppear 2 and finalOpacity 0.2, opacity is 0.1 one second after
                // enabling.
                currentOpacity = Mathf.Lerp(0, finalOpacity, Mathf.InverseLerp(startTime, startTime + timeToAppear, Time.time));
            }
            else
            {
                // The fade-out always lerps from finalOpacity, not from the current value.
                currentOpacity = Mathf.Lerp(finalOpacity, 0, Mathf.InverseLerp(startTime, startTime + timeToAppear, Time.time));
            }

            color = new Color(image.color.r, image.color.g, image.color.b, currentOpacity);
            
            image.color = color;
        }
    }

    public void DeactivateFilter()
    {
        isRegressing = true;
        // Restarting the clock gives the fade-out its own full timeToAppear window.
        startTime = Time.time;
    }
}
