/*
 * On enable, copies each "BossTag" object that has a SpriteRenderer onto the pre-assigned work
 * renderers: its sprite, flip and transform, tinted with the shared static color. Each frame it
 * then drives their opacity from the curve. When the curve's last key time has passed, it destroys
 * its own GameObject. The static color must be set before the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossDeathAfterImage : MonoBehaviour
{
	/// <summary>
	/// Cleared on every enable, so a re-enabled instance does not keep targets found on an earlier
	/// run.
	/// </summary>
	List<GameObject> finalSprites = new List<GameObject>();

	[SerializeField]
	private bool debugMode;
	[SerializeField]
	private AnimationCurve curve;
	[SerializeField]
	private SpriteRenderer[] workSprites;
	/// <summary>
	/// Time of the curve's last key. With a last key at 1.5, the object destroys itself 1.5 s after
	/// enabling.
	/// </summary>
	private float duration;
	public static Color afterimageColor;
	private float timeActivated;
	private Material mat;
	private float value;


	private void OnEnable()
	{
		finalSprites.Clear();

		Keyframe lastKey = curve[curve.length - 1];
		duration = lastKey.time;

		GameObject[] targetBossArray = GameObject.FindGameObjectsWithTag("BossTag");
		for (int i = 0; i < targetBossArray.Length; i++)
		{
			if (targetBossArray[i].GetComponent<SpriteRenderer>() != null)
				finalSprites.Add(targetBossArray[i]);
		}
		
		timeActivated = Time.time;
		// Targets beyond workSprites.Length are ignored. Work sprites without a target are neither
		// changed nor activated here.
		for (int i = 0; i < finalSprites.Count; i++)
			if (i < workSprites.Length)
			{
				workSprites[i].flipX = finalSprites[i].GetComponent<SpriteRenderer>().flipX;
				workSprites[i].transform.localScale = finalSprites[i].transform.localScale;
				workSprites[i].transform.position = finalSprites[i].transform.position;
				workSprites[i].transform.rotation = finalSprites[i].transform.rotation;
				workSprites[i].sprite = finalSprites[i].GetComponent<SpriteRenderer>().sprite;
				workSprites[i].color = afterimageColor;
				workSprites[i].gameObject.SetActive(true);
			}
	}
	private void Update()
	{
		// With debugMode set, the copies keep their starting color and the object is never
		// destroyed.
		if (!debugMode)
		{
			value = curve.Evaluate(Time.time - timeActivated);

			// Only active renderers are touched, so unused slots stay as they are.
			for (int i = 0; i < workSprites.Length; i++)
				if (workSprites[i].gameObject.activeSelf)
					workSprites[i].color = GameMaster.ReturnColorWithTargetOpacity(workSprites[i].color, value);

			// With timeActivated 10 and duration 1.5, this fires on the first frame where
			// Time.time is at least 11.5.
			if (Time.time >= (timeActivated + duration))
				DestroyThis();
		}
	}
	private void DestroyThis()
	{
		if (this.gameObject != null)
			Destroy(this.gameObject);
	}
}
