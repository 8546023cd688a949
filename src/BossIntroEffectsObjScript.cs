/*
 * Plays a boss intro overlay by driving the sprite material's "_Alpha" along a curve, holding it,
 * then fading it back out. Each enable invokes enableEvent, resets the phase flags, and scales the
 * object by DataSingleton.BossFightLevel. Update moves through three phases: fade in, wait
 * holdTime, then fade out. Entering the fade-out invokes regressingEvent. At the end it invokes
 * disableEvent and deactivates the object after delayToDeactivate.
 */
using UnityEngine;
using UnityEngine.Events;

public class BossIntroEffectsObjScript : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private AnimationCurve curve;

	[SerializeField]
	private GameObject particles;

	[SerializeField]
	private float holdTime = 1f;

	[SerializeField]
	private float scaleIncreaseByLevel = 0.15f;

	[SerializeField]
	private float delayToDeactivate = 2f;

	public UnityEngine.Events.UnityEvent regressingEvent;
	
	public UnityEngine.Events.UnityEvent disableEvent;
	public UnityEngine.Events.UnityEvent enableEvent;
	#endregion


	#region Other Variables
	private Material shader;
	private float baseScale;

	private float startTime;
	private float curveDuration;

	private bool isRegressing;
	private bool isWaiting;

	private float maxCurveValue;

	private bool alreadyInvokedEndEvent = false;
	#endregion


	#region MonoBehaviour
	void Awake()
	{
		// Captured once in Awake, so scaling on each enable does not compound.
		baseScale = transform.localScale.x;
		shader = GetComponent<SpriteRenderer>().material;
		shader.SetFloat("_Alpha", 0);

		Keyframe lastKey = curve[curve.length - 1];
		curveDuration = lastKey.time;

		// The fade-out uses maxCurveValue minus the curve, which mirrors a curve rising from 0 to
		// its last value.
		maxCurveValue = lastKey.value;
	}
	void OnEnable()
	{
		if(enableEvent != null)
		{
			enableEvent.Invoke();
		}

		alreadyInvokedEndEvent = false;
		isWaiting = false;
		isRegressing = false;
		startTime = Time.time;

		// With base 1, increase 0.15 and level 4, the scale is 1.6. Assigning a Vector2 sets z to
		// 0.
		float scale = baseScale + (scaleIncreaseByLevel * DataSingleton.BossFightLevel);
		transform.localScale = new Vector2(scale, scale);

		if (particles != null)
		{
			// Negates the particles' current y scale whenever the object is rotated about y. The
			// flip applies to whatever scale the particles already have.
			if(transform.rotation.eulerAngles.y != 0)
			{
				particles.transform.localScale = new Vector2(particles.transform.localScale.x, particles.transform.localScale.y * -1);
			}
		}
	}

	void Update()
	{
		if (isWaiting)
		{
			if (Time.time >= startTime + holdTime)
			{
				isWaiting = false;
				isRegressing = true;
				startTime = Time.time;
				if(regressingEvent != null)
				{
					regressingEvent.Invoke();
				}
			}
		}

		else if (!isRegressing)
		{
			shader.SetFloat("_Alpha", curve.Evaluate(Time.time - startTime));
			// Once elapsed time passes the curve's duration, the hold phase starts with a fresh
			// startTime.
			if (Time.time - startTime > curveDuration)
			{
				isWaiting = true;
				startTime = Time.time;
			}
		}

		else if (!alreadyInvokedEndEvent)
		{
			shader.SetFloat("_Alpha", maxCurveValue - curve.Evaluate(Time.time - startTime));
			if (Time.time - startTime > curveDuration)
			{
				alreadyInvokedEndEvent = true;
				// Deactivation is deferred by name through Invoke, while the disable event fires
				// immediately.
				Invoke("DeactivateObj", delayToDeactivate);
				InvokeDisableEvent();
			}
				
		}
	}
	#endregion

	public void InvokeDisableEvent()
	{
		disableEvent.Invoke();
	}

	#region Deactivation

	public void DeactivateObj()
	{
		// Deactivating only when active avoids a redundant SetActive call.
		if (gameObject != null)
			if (gameObject.activeSelf)
				gameObject.SetActive(false);
	}

	#endregion
}
