/*
 * Swaps the logo sprite, tint, optional light sprite and scale to match
 * DataSingleton.CurrentLanguage. It polls each frame and acts only when the language string
 * differs from the one last applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogoScript : MonoBehaviour
{
    [SerializeField] private Sprite englishLogo;
    [SerializeField] private Sprite englishLight;
    [SerializeField] private Color englishColor;
    [SerializeField] private float englishScale = 0.25f;
    [SerializeField] private Sprite chineseLogo;
    [SerializeField] private Sprite chineseLight;
    [SerializeField] private Color chineseColor;
    [SerializeField] private float chineseScale = 0.25f;
    [SerializeField] private Image targetLogo;
    [SerializeField] private Image targetLight;

    /// <summary>
    /// Last language applied; it is compared every frame so the sprites are rewritten only on a
    /// change.
    /// </summary>
    private string lastLanguage = "";

    private void Update()
    {
        if (this.gameObject.activeInHierarchy && (lastLanguage != DataSingleton.CurrentLanguage))
        {
            lastLanguage = DataSingleton.CurrentLanguage;

            // Only "zh" selects the Chinese set, and only when a Chinese logo is assigned. Any
            // other language falls to the English set if one is assigned; otherwise nothing
            // changes, though lastLanguage is still updated.
            if ((DataSingleton.CurrentLanguage == "zh") && (chineseLogo != null))
            {
                targetLogo.sprite = chineseLogo;
                targetLogo.color = chineseColor;

                if (targetLight != null && chineseLight != null)
                {
                    targetLight.sprite = chineseLight;
                }

                // Uniform scale on x and y; assigning a Vector2 to localScale sets z to 0.
                transform.localScale = Vector2.one * chineseScale;
                return;
            }

            else if (englishLogo != null)
            {
                targetLogo.sprite = englishLogo;
                targetLogo.color = englishColor;

                if (targetLight != null && englishLight != null)
                {
                    targetLight.sprite = englishLight;
                }

                transform.localScale = Vector2.one * englishScale;
            }
        }
    }
}
