/*
 * Lowers the music bus volume as the player comes near this object. Within deadRadiusLength the
 * music is silent; across the next lerpRadiusLength it rises linearly to full; beyond that the
 * saved music volume is restored once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMusicVolumeScript : MonoBehaviour
{
   [SerializeField] float deadRadiusLength = 5;
   [SerializeField] float lerpRadiusLength = 5;

   float currentMusicVolumeMultiplier = 0;
   /// <summary>
   /// Starts at 1 so the first frame inside the radius always sends a new volume.
   /// </summary>
   float lastMusicVolumeMultiplier = 1;
   bool playerInsideRadius = false;
   
   // Update is called once per frame
   void Update()
   {
      if (Vector2.Distance(GameMaster.playerStaticRef.playerPositionVirtual.position,
             transform.position) < deadRadiusLength + lerpRadiusLength)
      {
         playerInsideRadius = true;
         if(currentMusicVolumeMultiplier != 0 && Vector2.Distance(GameMaster.playerStaticRef.playerPositionVirtual.position,
            transform.position) <= deadRadiusLength)
         {
            currentMusicVolumeMultiplier = 0;
         }
         else if(Vector2.Distance(GameMaster.playerStaticRef.playerPositionVirtual.position,
                    transform.position) > deadRadiusLength)
         {
            // With both lengths at 5 and the player 7.5 away, InverseLerp(5, 10, 7.5) gives 0.5,
            // so the music plays at half the saved volume.
            currentMusicVolumeMultiplier = Mathf.InverseLerp(deadRadiusLength, deadRadiusLength + lerpRadiusLength,
               Vector2.Distance(GameMaster.playerStaticRef.playerPositionVirtual.position, transform.position));
         }

         // The bus is only updated when the multiplier changes, not every frame.
         if (currentMusicVolumeMultiplier != lastMusicVolumeMultiplier)
         {
            lastMusicVolumeMultiplier = currentMusicVolumeMultiplier;
            AudioSingletonScript.Instance.musicBus.setVolume(currentMusicVolumeMultiplier * DataSingleton.MusicVolume);
         }
      }
      else
      {
         // The full volume is restored once, on the first frame after the player leaves the outer
         // radius.
         if (playerInsideRadius)
         {
            playerInsideRadius = false;
            lastMusicVolumeMultiplier = 1;
            AudioSingletonScript.Instance.musicBus.setVolume(DataSingleton.MusicVolume);
         }
      }
   }
}
