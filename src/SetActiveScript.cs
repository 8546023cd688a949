/*
 * Public methods that switch this game object on or off.
 */
using UnityEngine;

public class SetActiveScript : MonoBehaviour
{
    public void SetActiveTrue()
    {
        gameObject.SetActive(true);
    }

    public void SetActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
