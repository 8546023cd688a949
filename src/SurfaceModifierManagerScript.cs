/*
 * Sets the audio system's global surface-material parameter, either to the inspector value when
 * enabled or to a value passed in at runtime.
 */
using UnityEngine;

public class SurfaceModifierManagerScript : MonoBehaviour
{
   [SerializeField] int surfaceArenaModifier;
   [SerializeField] bool dontSetModifierOnEnable;

   void OnEnable ()
   {
      // The flag lets an object leave the parameter untouched on enable and set it later through
      // SetSurfaceModifierTo.
      if (!dontSetModifierOnEnable)
      {
         AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString, surfaceArenaModifier);
      }
   }

   public void SetSurfaceModifierTo(int modifier)
   {
      AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString, modifier);
   }
}
