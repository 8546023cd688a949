/*
 * Sets a slider from a stored volume multiplied by the slider's maxValue; the first set flag among
 * general, music and non-music wins.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSliderScript : MonoBehaviour
{
    [SerializeField] private Slider slider;
    [SerializeField] private bool generalSlider;
    [SerializeField] private bool musicSlider;
    [SerializeField] private bool nonMusicSlider;

    public void UpdateAudioSliderValues()
    {
        // Resets ButtonScript's first-hover sound skip before the slider value changes.
        ButtonScript.ResetFirstHoverSoundSkip();

        if (generalSlider)
        {
            // Example: a stored volume of 0.5 and a maxValue of 10 give 5.
            slider.value = DataSingleton.MasterVolume * slider.maxValue;
            return;
        }

        if (musicSlider)
        {
            slider.value = DataSingleton.MusicVolume * slider.maxValue;
            return;
        }

        if (nonMusicSlider)
        {
            slider.value = DataSingleton.EffectsVolume * slider.maxValue;
            return;
        }
    }
}
