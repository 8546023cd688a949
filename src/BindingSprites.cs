using System;
using UnityEngine;

/// <summary>
/// Input icons for the rebind rows and pop-ups. Each icon array lines up index for index with its
/// name list (the binding display names): keyboardIcons with keyboardIconNames, and each gamepad
/// brand's icons with gamepadIconNames.
/// </summary>
[Serializable]
public class BindingSprites
{
    public Sprite emptyKeyboardIcon;
    public Sprite emptyGamepadIcon;

    public string[] keyboardIconNames;
    public Sprite[] keyboardIcons;

    public string[] gamepadIconNames;
    public Sprite[] psIcons;
    public Sprite[] nintendoIcons;
    public Sprite[] xboxIcons;
}
