/*
 * Shows a panel describing the skill gained from the most recently defeated kami, then waits for
 * any button to close it. On enable it switches input to the UI map, turns gameplay inputs off and
 * fills the text, icon, colour and input prompt from parallel inspector arrays indexed by that
 * kami. After a short delay Update registers a one-time any-button callback that fires the
 * animator trigger. DeactivateSkillPaper restores gameplay input, hides the panel and shows the
 * tutorial after the first defeat.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class SkillPaperScript : MonoBehaviour
{
   [SerializeField] RebindTextUpdateScript skillMainInput;
   [SerializeField] InputActionReference[] inputActionReferenceArray;
   [SerializeField] GameObject[] skillIconArray;
   /// <summary>
   /// These arrays are parallel and indexed by the defeated kami's number, so each needs an entry
   /// for every kami that can be defeated.
   /// </summary>
   [SerializeField] string[] skillTitleArray;
   [SerializeField] string[] firstSkillDescriptionStringArray;
   [SerializeField] string[] secondSkillDescriptionStringArray;
   [SerializeField] string[] inputAuxTextArray;
   [SerializeField] Color[] skillTitleColorArray;

   [SerializeField] TMP_Text inputAuxText;
   [SerializeField] TMP_Text skillTitleText;
   [SerializeField] TMP_Text skillFirstDescriptionText;
   [SerializeField] TMP_Text skillSecondDescriptionText;
   [SerializeField] Image lineUnderTitleImage;
   
   [SerializeField] TMP_Text inputTextToChange;
   [SerializeField] Image inputIconToChange;

   GameMaster gameMaster;
   /// <summary>
   /// With an empty defeated list this keeps its previous value, 0 on the first enable.
   /// </summary>
   int defeatedKamiIndex;
   [SerializeField] float delayToPressAnyButton = 1;
   bool buttonAlreadyPressed;
   float startTime;

   Animator anim;
   public GameObject viewSkillTutorial;
   void Awake ()
   {
      anim = GetComponent<Animator>();
      gameMaster = FindObjectOfType<GameMaster>();
   }

   void OnEnable ()
   {
      AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.skillPaper, 
         Camera.main.transform.position);
      
      anim.ResetTrigger("trigger");
      buttonAlreadyPressed = false;
      startTime = Time.time;
      gameMaster.SwitchCurrentActionMapToUI();
      GameMaster.GameplayInputsAreActive = false;
      
      if (DataSingleton.defeatedKamiList.Count > 0)
      {
         // The last entry of the list is taken as the newest defeat and cast to an array index.
         defeatedKamiIndex = (int)DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1];
      }
      
      skillFirstDescriptionText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(firstSkillDescriptionStringArray[defeatedKamiIndex]);
      skillSecondDescriptionText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(secondSkillDescriptionStringArray[defeatedKamiIndex]);
      skillIconArray[defeatedKamiIndex].SetActive(true);
      skillTitleText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(skillTitleArray[defeatedKamiIndex]);

      lineUnderTitleImage.color = skillTitleColorArray[defeatedKamiIndex];
      skillTitleText.color = skillTitleColorArray[defeatedKamiIndex];

      // A null action reference hides the rebindable input prompt, for skills without a key of
      // their own.
      if (inputActionReferenceArray[defeatedKamiIndex] != null)
      {
         skillMainInput.inputActionReference = inputActionReferenceArray[defeatedKamiIndex];
         skillMainInput.gameObject.SetActive(true);
      }
      else
      {
         skillMainInput.gameObject.SetActive(false);
      }
      
      // An empty auxiliary key clears the text rather than looking up a translation.
      if(inputAuxTextArray[defeatedKamiIndex] != "")
      {
         inputAuxText.text = TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(inputAuxTextArray[defeatedKamiIndex]);
      }
      else
      {
         inputAuxText.text = "";
      }
   }

   public void DeactivateSkillPaper ()
   {
      // Clears the intro flag, resumes the clock and inputs, and switches back to the gameplay
      // action map, undoing what OnEnable changed.
      PlayerIntroState.shouldActivateSkillPaper = false;
      FindObjectOfType<Player>().ResumeClockAndInputs(false);
      GameMaster.GameplayInputsAreActive = true;
      gameMaster.SwitchCurrentActionMapToGameplay();
      var player = FindObjectOfType<Player>();
      gameObject.SetActive(false);

      if (viewSkillTutorial != null)
      {
         // The tutorial panel opens only when exactly one kami has been defeated.
         if (DataSingleton.defeatedKamiList.Count == 1)
         {
            viewSkillTutorial.SetActive(true);
         }
      }
   }

   public void ActivateObj ()
   {
      gameObject.SetActive(true);
   }

   void Update()
   {
      // The delay stops a button still held from the fight from closing the panel at once; the
      // flag ensures the callback is registered only once per enable.
      if (Time.time >= startTime + delayToPressAnyButton && 
          !buttonAlreadyPressed)
      {
         buttonAlreadyPressed = true; 
         InputSystem.onAnyButtonPress.CallOnce(ctrl =>
         {
            anim.SetTrigger("trigger");
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.buttonCancelScrollMenu,
               Camera.main.transform.position);

         });
      }
   }
}
