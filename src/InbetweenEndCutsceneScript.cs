/*
 * Starts the active Player's enter-arena cinematic with cutsceneDuration, which is 3 by default.
 */
using UnityEngine;

public class InbetweenEndCutsceneScript : MonoBehaviour
{
    [SerializeField] private float cutsceneDuration = 3;

    public void StartCutscene()
    {
        FindObjectOfType<Player>().StartPlayerEnterArenaCinematic(1, cutsceneDuration, false);
    }
}
