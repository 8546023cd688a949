/*
 * Sets the visual state of a composite scroll option. Selecting applies highlight colors and shows
 * the back and forward arrows; deselecting restores normal colors and hides them. A static
 * lastInstance makes selection exclusive by deselecting the previously selected button. A locked
 * button hides its arrow objects and shows an overlay only while selected.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class ScrollCompositeButtonScript : MonoBehaviour

{
    [SerializeField] private Image thisTitleImage;
    [SerializeField] private TMP_Text thisTitleText;
    [SerializeField] private Image thisGoBackImage;
    [SerializeField] private Image thisGoForwardImage;
    [SerializeField] private Image thisDisplayBox;
    [SerializeField] private TMP_Text thisDisplayText;

    [SerializeField] private Color titleTextSelectedColor;
    [SerializeField] private Color titleTextNotSelectedColor;

    [SerializeField] private Color titleImageSelectedColor;
    [SerializeField] private Color titleImageNotSelectedColor;

    [SerializeField] private Color displayBoxSelectedColor;
    [SerializeField] private Color displayBoxNotSelectedColor;

    [SerializeField] private Color displayTextSelectedColor;
    [SerializeField] private Color displayTextNotSelectedColor;

    // Generic fields
    private bool locked;

    /// <summary>
    /// Shared by all instances; holds the most recently selected button.
    /// </summary>
    public static ScrollCompositeButtonScript lastInstance;

    // Locked overlay
    [SerializeField] private GameObject lockedOverlay;

    private void OnEnable()
    {
        // Each enable starts deselected, whatever lastInstance holds.
        ButtonDeselected();
    }

    public void ButtonSelected()
    {
        thisTitleImage.color = titleImageSelectedColor;
        thisTitleText.color = titleTextSelectedColor;
        // Toggling enabled shows nothing while SetLocked has deactivated the arrow objects.
        thisGoBackImage.enabled = true;
        thisGoForwardImage.enabled = true;
        thisDisplayBox.color = displayBoxSelectedColor;
        thisDisplayText.color = displayTextSelectedColor;

        // Deselects the previous button so only one looks selected at a time.
        if (lastInstance != null && lastInstance != this)
        {
            lastInstance.ButtonDeselected();
        }

        lastInstance = this;

        if (locked)
        {
            if (lockedOverlay != null)
            {
                lockedOverlay.SetActive(true);
            }
        }
    }

    public void ButtonDeselected()
    {
        thisTitleImage.color = titleImageNotSelectedColor;
        thisTitleText.color = titleTextNotSelectedColor;
        thisGoBackImage.enabled = false;
        thisGoForwardImage.enabled = false;
        thisDisplayBox.color = displayBoxNotSelectedColor;
        thisDisplayText.color = displayTextNotSelectedColor;

        // The overlay is hidden here only while locked; SetUnlocked hides it when unlocking.
        if (locked)
        {
            if (lockedOverlay != null)
                lockedOverlay.SetActive(false);
        }
    }

    public void SetLocked()
    {
        locked = true;
        // Deactivating the arrow GameObjects outweighs the enabled toggles in ButtonSelected and
        // ButtonDeselected until SetUnlocked runs.
        thisGoBackImage.gameObject.SetActive(false);
        thisGoForwardImage.gameObject.SetActive(false);
    }

    public void SetUnlocked()
    {
        locked = false;
        if (lockedOverlay != null)
            lockedOverlay.SetActive(false);
        thisGoBackImage.gameObject.SetActive(true);
        thisGoForwardImage.gameObject.SetActive(true);
    }
}
