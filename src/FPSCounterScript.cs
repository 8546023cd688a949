/*
 * Writes a frame rate into this object's TextMeshPro text every frame, and picks a new value
 * whenever a countdown of refresh seconds runs out.
 */
using UnityEngine;

using TMPro;


public class FPSCounterScript : MonoBehaviour
{
    public string display = "{0} FPS";

    private TextMeshProUGUI m_text;

    public float timer, refresh, avgFramerate;

    private void Awake()
    {
        m_text = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        float timelapse = Time.smoothDeltaTime;

        timer = timer <= 0 ? refresh : timer -= timelapse;

        if (timer <= 0)
        {
            // Truncated one over the smoothed frame time: 0.016 s gives 62.
            avgFramerate = (int)(1f / timelapse);
        }

        m_text.text = string.Format(display, avgFramerate.ToString());
    }

}
