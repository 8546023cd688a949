using UnityEngine;

/// <summary>
/// The warning shown while the gamepad being played with is missing. GameMaster shows and hides
/// this object, and pauses the game, from the static flag that InputHandler sets.
/// </summary>
public class ControllerMissingWarning : MonoBehaviour
{
    public static bool noValidControllersInScheme;
}
