using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

/// <summary>
/// Lowers the music volume as the player gets closer to this object.
/// </summary>
public class MusicVolumeNearKamiScript : MonoBehaviour
{
    // No need to initialize, set up in the Inspector.
    [SerializeField] private float parameterIncreaseMaxRadius = 30f;
    /// <summary>
    /// Inside the min radius the music is silent, beyond the max radius it plays at full user
    /// volume, with a linear ramp between.
    /// </summary>
    [SerializeField] private float parameterIncreaseMinRadius = 5f;
    
    private FMOD.Studio.Bus musicBus;
    private Player player;
    
    private float distance;
    
    /// <summary>
    /// Awake is called before Start
    /// </summary>
    private void Awake()
    {
        // Getting the Player.
        player = FindObjectOfType<Player>();
        
        // Getting the music bus.
        musicBus = FMODUnity.RuntimeManager.GetBus(("bus:/Music"));
    }

    /// <summary>
    /// Called once per frame.
    /// </summary>
    private void Update()
    {
        // Calculating distance between this and the player.
        distance = Vector2.Distance(transform.position, player.playerPositionVirtual.position);
        // Evaluating distance value in the music bus volume.
        musicBus.setVolume(
            Mathf.InverseLerp(parameterIncreaseMinRadius, parameterIncreaseMaxRadius, distance) * DataSingleton.MusicVolume);
        
        Debug.Log(Mathf.InverseLerp(parameterIncreaseMinRadius, parameterIncreaseMaxRadius, distance));
    }
}
