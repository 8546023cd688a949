/*
 * Plays an icon animation and a retries sound, both chosen by the shared static animModifier when
 * the object is enabled, and can destroy its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.InputSystem;
using Steamworks;

public class RetriesIconScript : MonoBehaviour {
    public static float yOffsetToSpawn = 1f;
    [SerializeField] private Animator anim;
    /// <summary>
    /// Static, so every icon reads the same value; set it before enabling the icon.
    /// </summary>
    public static int animModifier;
    
    private void OnEnable() {
        anim.SetInteger("modifier", animModifier);
        // A modifier of 1 or less plays the decrease sound, and any higher value plays the
        // increase sound, at the main camera's position.
        if (animModifier <= 1) {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_RetriesDecrease, Camera.main.transform.position);
        }
        else {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_RetriesIncrease, Camera.main.transform.position);
        }
    }

    public void DestroyThis() {
        if (gameObject != null) {
            Destroy(gameObject);
        }
    }
}
