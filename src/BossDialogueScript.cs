/*
 * Runs the post-fight dialogue box as a small state machine driven by Update and a shared
 * startTime. Enabling clones the text material and hides the glyphs with a face dilate of -1. It
 * loads a one-line dialogue, makes the background transparent and starts its fade-in. When the
 * fade ends, UpdateDialogueText shows the line and the dilate curve grows it in. A button press
 * plays the dilate curve backward, then advances CurrentDialogueNumber and calls
 * UpdateDialogueText again. Past the last line, it invokes the victory or return-to-hub event
 * depending on DataSingleton counts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class BossDialogueScript : MonoBehaviour
{
	[SerializeField]
	private TMP_Text DialogueBoxText;
	[SerializeField]
	private GameMaster gameMaster;

	[SerializeField]
	private AnimationCurve dilateCurve;
	[SerializeField]
	private AnimationCurve backgroundFadeCurve;

	[SerializeField]
	private UnityEngine.UI.Image backgroundImage;

	public UnityEngine.Events.UnityEvent showVictoryScreen;
	public UnityEngine.Events.UnityEvent unlockSkillAndReturnToHub;

	private string currentDialogueBoxString;
	private string[] dialogueStringArray;

	public int CurrentDialogueNumber { get; set; }

	/// <summary>
	/// Shared by all three phases (fade, dilate in, dilate out). Each phase resets it when it
	/// starts.
	/// </summary>
	private float startTime;
	private bool startedToUpdateText;
	private bool startedFadingBackgroundImage;
	private Material mat;
	/// <summary>
	/// Last key time of each curve. Each stays 0 when its curve is null.
	/// </summary>
	private float dilateCurveDuration;
	private float fadeCurveDuration;


	/// <summary>
	/// True while the text is dilating back out after a button press.
	/// </summary>
	private bool isRegressing;

	#region MonoBehaviours
	void Awake()
	{
		startedFadingBackgroundImage = false;
		startedToUpdateText = false;
		isRegressing = false;

		if (dilateCurve != null)
		{
			Keyframe lastKey = dilateCurve[dilateCurve.length - 1];
			dilateCurveDuration = lastKey.time;
		}

		if(backgroundFadeCurve != null)
		{
			Keyframe lastKey = backgroundFadeCurve[backgroundFadeCurve.length - 1];
			fadeCurveDuration = lastKey.time;
		}
	}
	void OnEnable()
	{
		// Works on a copy so that dilate changes affect only this text and not the shared material
		// asset.
		mat = Instantiate(DialogueBoxText.material);
		DialogueBoxText.material = mat;
		DialogueBoxText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1);
		SetCurrentDialogueNumberToMax();

		if (backgroundImage != null)
		{
			// Keeps the image's RGB and only zeroes alpha. The fade in Update then reuses
			// auxColor.
			auxColor = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0);
			backgroundImage.color = auxColor;
		}

		FadeInBackgroundImage();
	}

	private Color auxColor;

    void Update()
    {
		if (startedFadingBackgroundImage)
		{
			// Without a background image, the else branch runs on the first frame, so the text
			// phase starts at once.
			if (Time.time < startTime + fadeCurveDuration && backgroundImage != null)
			{
				auxColor.a = backgroundFadeCurve.Evaluate(Time.time - startTime);
				backgroundImage.color = auxColor;
			}

			else
			{
				// Snaps to full opacity in case the last evaluated frame fell short of the curve's
				// end.
				auxColor.a = 1;
				if (backgroundImage != null)
					backgroundImage.color = auxColor;
				startedFadingBackgroundImage = false;
				UpdateDialogueText();
			}
		}

		else if (startedToUpdateText)
		{
			if (!isRegressing)
			{
				// After the curve's duration, dilate holds at 0, the fully shown state.
				if (Time.time < startTime + dilateCurveDuration)
					DialogueBoxText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate(Time.time - startTime));
				else
					DialogueBoxText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0);
			}

			else
			{
				if (Time.time < startTime + dilateCurveDuration)
					DialogueBoxText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, dilateCurve.Evaluate(startTime + dilateCurveDuration - Time.time));
				else
				{
					DialogueBoxText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, -1);
					// Incremented before UpdateDialogueText, so that call either shows the next
					// line or takes the end branch.
					CurrentDialogueNumber++;
					UpdateDialogueText();
					isRegressing = false;
				}
			}
		}
    }
	#endregion

	private void FadeInBackgroundImage()
	{
		startTime = Time.time;
		startedFadingBackgroundImage = true;
	}

	public void DialogueBoxButtonPressed()
	{
		// Presses are ignored during the background fade and while a regression is already
		// running.
		if (startedToUpdateText && isRegressing == false)
		{
			isRegressing = true;
			startTime = Time.time;
		}
	}

	/// <summary>
	/// Replaces the lines with a single transition entry and resets the index to 0. With one line,
	/// the first press leads straight to the end branch.
	/// </summary>
	public void SetCurrentDialogueNumberToMax()
	{
		string[] transitionDialogue = new string[1]
		{
			"cool transition"
		};
		dialogueStringArray = transitionDialogue;

		CurrentDialogueNumber = 0;
	}

	//This methods sets the next dialogue, started when the button is pressed.
	public void UpdateDialogueText()
	{
		// With one line, index 0 shows it. After a press the index is 1, which is at least 1, so
		// an event fires. The text keeps its previous string, and the dilate-in phase restarts.
		if (CurrentDialogueNumber >= dialogueStringArray.Length)
		{
			if (DataSingleton.defeatedKamiList.Count >= DataSingleton.TotalNumberOfBossesForVictory)
			{
				showVictoryScreen.Invoke();
			}

			else
				unlockSkillAndReturnToHub.Invoke();
		}
		else
			currentDialogueBoxString = dialogueStringArray[CurrentDialogueNumber];

		DialogueBoxText.text = currentDialogueBoxString;

		startTime = Time.time;
		startedToUpdateText = true;
	}
}
