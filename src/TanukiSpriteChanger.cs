/*
 * Shows the painted or unpainted sprite based on a static flag shared by every instance. The flag
 * is read only once in Start, so changing it later does not update images already shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TanukiSpriteChanger : MonoBehaviour
{
   [SerializeField] Sprite notPaintedSprite;
   [SerializeField] Sprite paintedSprite;

   public static bool doorsArePainted;

   Image imageToChange;

   void Awake ()
   {
      imageToChange = GetComponent<Image>();
   }
   
   void Start ()
   {
      if (doorsArePainted)
      {
         imageToChange.sprite = paintedSprite;
      }
      else
      {
         imageToChange.sprite = notPaintedSprite;
      }
   }
}
