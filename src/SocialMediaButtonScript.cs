/*
 * Shows one of two social-media icons and opens one of two inspector links, chosen by whether the
 * current language is simplified Chinese ("zh"). Update redraws the icon only when the language
 * changes; any other language, "zh-tw" included, gets the second icon and link.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialMediaButtonScript : MonoBehaviour
{
   string lastLanguage = "";

   [SerializeField] string chineseLink;
   [SerializeField] string discordLink;

   [SerializeField] Sprite chineseIcon;
   [SerializeField] Sprite discordIcon;
   
   [SerializeField] Image imageToChange;
   
   void Start ()
   {
      
   }

   void Update()
   {
      // Comparing with the last language seen redraws the icon only after a language change.
      if (gameObject.activeInHierarchy && lastLanguage != DataSingleton.CurrentLanguage)
      {
         lastLanguage = DataSingleton.CurrentLanguage;

         if (DataSingleton.CurrentLanguage == "zh")
         {
            imageToChange.sprite = chineseIcon;
         }
         else
         {
            imageToChange.sprite = discordIcon;
         }
      }
   }
   
   public void OpenSocialMediaLink()
   {
      if (DataSingleton.CurrentLanguage == "zh")
      {
          Application.OpenURL(chineseLink);
      }
      else
      {
         Application.OpenURL(discordLink);
      }
      
   }
}
