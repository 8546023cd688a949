/*
 * Exposes one Image reference that other scripts can assign or read.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveIconScript : MonoBehaviour
{
    public Image image;
}
