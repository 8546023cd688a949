/*
 * On button click, writes both dropdowns' selected indices to the text field, or an error message
 * when the placeholder dropdown has no selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownSample : MonoBehaviour {
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick() {
        // Only the placeholder dropdown is checked; a value of -1 means nothing is picked there.
        text.text = dropdownWithPlaceholder.value > -1 ?
            "Selected values:\n" +
            dropdownWithoutPlaceholder.value.ToString() +
            " - " +
            dropdownWithPlaceholder.value.ToString() :
            "Error: Please make a selection";
    }
}
