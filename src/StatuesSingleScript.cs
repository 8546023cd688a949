/*
 * Drives one of a pair of statues in a puzzle where the right statue is pushed back to its
 * partner. OnEnable places the right statue according to the parent's current state. While
 * separated, a spear hit starts a push whose velocity follows pushCurve each frame, and reaching
 * the left limit calls the parent's Reunited. Interacting shows a rising emoji tween, and
 * CanUseEmoji stays false until that tween completes. While together, each completed tween spawns
 * the other statue's emoji, so the two take turns. Layers, limits, sounds, timings and
 * currentState all come from StatuesParentScript.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using UnityEngine;

public class StatuesSingleScript : MonoBehaviour, IDamageable, IInteractive
{
    /// <summary>
    /// Only the statue with this flag set positions itself on enable, takes hits and runs the
    /// reunite logic in ReunitedStatue.
    /// </summary>
    [SerializeField] private bool rightStatue;
    [SerializeField] private SpriteRenderer emojiSpriteRenderer;
    [SerializeField] private Transform emojiSpawnPosition;
    [SerializeField] private Sprite[] aloneSprites;
    [SerializeField] private Sprite[] togetherSprites;

    [SerializeField] public SpriteRenderer[] spriteRenderers;
    [SerializeField] public SpriteRenderer[] additionalSpritesToChangeLayer;
    [SerializeField] public Animator anim;
    [SerializeField] private HitEffectsScript hitEffects;

    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private GameObject bossCollider;

    [SerializeField] private AnimationCurve pushCurve;
    [SerializeField] private FadeTextScript interactionInput; 

    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private StatuesParentScript statuesParent;
    [SerializeField] private StatuesSingleScript otherStatue;

    /// <summary>
    /// Set only while separated and on the foreground layer; TakeHit ignores every hit while it is
    /// true.
    /// </summary>
    private bool onForeground;
    private bool isBeingPushed;
    /// <summary>
    /// Blocks the interaction prompt from the hit until SetCanEmojiTrue clears it.
    /// </summary>
    private bool isHurting;
    /// <summary>
    /// Seconds since the push began; used both to sample pushCurve and to end the push after the
    /// curve's last key.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// Either -1 (left) or 1 (right), copied from the hit direction.
    /// </summary>
    private int pushDirection;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private bool playerOnStatueTrigger;

    /// <summary>
    /// False from an interaction until the emoji tween completes; OnTriggerStay2D and
    /// PerformInteraction both require it.
    /// </summary>
    public bool CanUseEmoji { get; private set; }
    private List<Sprite> availableEmojisList = new List<Sprite>();
    private float lastEmojiTime;
    /// <summary>
    /// Remembered so that the next emoji, drawn from a list of more than one sprite, is never the
    /// same sprite twice in a row.
    /// </summary>
    private Sprite lastEmoji;

    private Tween currentTween;

    private void OnEnable()
    {
        if (rightStatue)
        {
            // Separated: the statue stands at the parent's separated x, the boss collider is on,
            // and the struggle animation plays.
            if (statuesParent.currentState == StatuesParentScript.StatuesState.separated)
            {
                transform.localPosition = new Vector2(statuesParent.statueRightSeparatedPositionX, transform.localPosition.y);
                bossCollider.SetActive(true);
                anim.SetBool("struggle", true);
            }
            else
            {
                // Together: the statue sits at the left push limit and starts the emoji exchange
                // immediately.
                transform.localPosition = new Vector2(statuesParent.pushLimitLeft.localPosition.x, transform.localPosition.y);
                bossCollider.SetActive(false);
                SpawnEmoji();
            }
        }

        CanUseEmoji = true;

        isHurting = false;

        ChangeLayerToEnemyAndPlatforms();
    }

    private void Update()
    {
        if (isBeingPushed)
        {
            curveTime += Time.deltaTime;

            // The push ends when the statue reaches the limit in its push direction or when
            // curveTime passes the time of the curve's last key.
            if ((pushDirection == -1 && transform.position.x <= statuesParent.pushLimitLeft.position.x)
                || (pushDirection == 1 && transform.position.x >= statuesParent.pushLimitRight.position.x)
                || curveTime >= pushCurve[pushCurve.keys.Length - 1].time)
            {
                isBeingPushed = false;
                rb.velocity = Vector2.zero;

                // Only arriving at the left limit counts as reuniting; the statue is snapped
                // exactly to the limit's x before the parent is told.
                if(pushDirection == -1 && transform.position.x <= statuesParent.pushLimitLeft.position.x)
                {
                    transform.position = new Vector3(statuesParent.pushLimitLeft.position.x, transform.position.y, transform.position.z);

                    statuesParent.Reunited();
                }
            }
            else
            {
                // Example: a curve value of 0.5, pushDirection -1 and pushSpeed 4 give a velocity
                // of (-2, 0).
                rb.velocity = pushCurve.Evaluate(curveTime) * pushDirection * statuesParent.pushSpeed * Vector2.right;
            }
        }
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits count only on the right statue, off the foreground, while the pair is separated.
        if (rightStatue && !onForeground && statuesParent.currentState == StatuesParentScript.StatuesState.separated)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            // A player attack uses the player's facing direction, so the statue is pushed the way
            // the player looks rather than by the caller's value.
            if (attackerCollider.transform.parent != null && attackerCollider.transform.parent.CompareTag("PlayerTag"))
            {
                direction = GameMaster.playerStaticRef.FacingDirection;
            }

            anim.SetInteger("direction", direction);

            // Only a spear hit starts a push; any other hit effect plays the weak-hit animation
            // and sound without moving the statue.
            if (hitEffect == HitEffectsScript.HitEffect.Spear)
            {
                AudioSingletonScript.Instance.PlayOneShot(statuesParent.soundPush, transform.position);

                anim.SetTrigger("strongHit");

                pushDirection = direction;
                curveTime = 0;
                isBeingPushed = true;
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(statuesParent.soundHit, transform.position);

                anim.SetTrigger("weakHit");
            }

            // Hides a visible prompt, and isHurting keeps it hidden until SetCanEmojiTrue runs.
            if (interactionInput.gameObject.activeSelf)
            {
                interactionInput.SetIsRegressingToTrue();
            }

            isHurting = true;

            HasTakenHit = true;
        }
    }

    /// <summary>
    /// Plays the talk animation and sound, then picks a random emoji from the set for the current
    /// state and floats it upward.
    /// </summary>
    private void SpawnEmoji()
    {
        anim.SetTrigger("talkTrigger");

        AudioSingletonScript.Instance.PlayOneShot(statuesParent.soundTalk, transform.position);

        emojiSpriteRenderer.transform.position = emojiSpawnPosition.position;
        emojiSpriteRenderer.gameObject.SetActive(true);

        // The list is rebuilt on every call, because the sprite set depends on whether the statues
        // are together or separated.
        availableEmojisList.Clear();

        if (statuesParent.currentState == StatuesParentScript.StatuesState.together)
        {
            for (int i = 0; i < togetherSprites.Length; i++)
            {
                availableEmojisList.Add(togetherSprites[i]);
            }
        }
        else
        {
            for (int i = 0; i < aloneSprites.Length; i++)
            {
                availableEmojisList.Add(aloneSprites[i]);
            }
        }

        if(lastEmoji != null)
        {
            availableEmojisList.Remove(lastEmoji);
        }

        lastEmoji = availableEmojisList[Random.Range(0, availableEmojisList.Count)];
        emojiSpriteRenderer.sprite = lastEmoji;

        // Killing the running tween first stops two tweens from moving the same emoji transform.
        KillCurrentTweenIfNotNull();
        // Moves the emoji up by emojiTweenDistance over emojiTweenDuration at a constant speed.
        currentTween = emojiSpriteRenderer.transform.DOMoveY(emojiSpawnPosition.position.y + statuesParent.emojiTweenDistance,
            statuesParent.emojiTweenDuration, false).SetEase(Ease.Linear).OnComplete(() =>
            {              
                currentTween = null;

                CanUseEmoji = true;

                // When together, finishing one statue's emoji starts the other's. This chain keeps
                // going until a tween is killed, for example in OnDisable.
                if(statuesParent.currentState == StatuesParentScript.StatuesState.together)
                {
                    otherStatue.SpawnEmoji();
                }
                else
                {
                    // When separated, the prompt comes back only if the statue is not hurting and
                    // the player is still targeting it.
                    if (!isHurting && InputHandler.CurrentInteractive == this)
                    {
                        interactionInput.ActivateObj();
                    }
                }
            });
    }

    /// <summary>
    /// Clears the hurt block and shows the prompt again if an emoji is allowed and this statue is
    /// still the current interactive.
    /// </summary>
    public void SetCanEmojiTrue()
    {
        isHurting = false;

        if(CanUseEmoji && InputHandler.CurrentInteractive == this)
        {
            interactionInput.ActivateObj();
        }
    }

    /// <summary>
    /// Has no effect unless separated; it also sets onForeground, which makes TakeHit ignore hits.
    /// </summary>
    public void ChangeLayerToForeground()
    {
        if (statuesParent.currentState == StatuesParentScript.StatuesState.separated)
        {
            onForeground = true;

            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].sortingLayerName = statuesParent.foregroundLayer;
            }

            for (int i = 0; i < additionalSpritesToChangeLayer.Length; i++)
            {
                additionalSpritesToChangeLayer[i].sortingLayerName = statuesParent.foregroundLayer;
            }
        }
    }

    /// <summary>
    /// Resets to the default layer in every state and clears onForeground.
    /// </summary>
    public void ChangeLayerToEnemyAndPlatforms()
    {
        onForeground = false;

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingLayerName = statuesParent.defaultLayer;
        }

        for (int i = 0; i < additionalSpritesToChangeLayer.Length; i++)
        {
            additionalSpritesToChangeLayer[i].sortingLayerName = statuesParent.defaultLayer;
        }
    }

    public void ReunitedStatue()
    {
        if (rightStatue)
        {
            anim.SetBool("struggle", false);

            bossCollider.SetActive(false);

            // The emoji starts after the parent's delay; since the state is together by then, it
            // starts the alternating exchange.
            Invoke(nameof(SpawnEmoji), statuesParent.delayToTalkAfterAchievement);
        }
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            TweenExtensions.Kill(currentTween);
            currentTween = null;
        }
    }

    private void OnDisable()
    {
        KillCurrentTweenIfNotNull();
    }

    /// <summary>
    /// Claims the interaction slot only when this statue does not already hold it, so ActivateObj
    /// runs once per claim rather than every physics step.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Also requires that the player is not in borrowed time or the impact state, and that no
        // hit or emoji is in progress.
        if (collision.CompareTag("PlayerTag") && statuesParent.currentState == StatuesParentScript.StatuesState.separated && !isHurting && CanUseEmoji
            && InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive
            && GameMaster.playerStaticRef.StateMachine.CurrentState != GameMaster.playerStaticRef.ImpactState)
        {
            InputHandler.CurrentInteractive = this;
            interactionInput.ActivateObj();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            // The slot and prompt are released only while separated, which is the only state in
            // which OnTriggerStay2D claims them.
            if (statuesParent.currentState == StatuesParentScript.StatuesState.separated)
            {
                if (InputHandler.CurrentInteractive == this)
                {
                    InputHandler.CurrentInteractive = null;
                }

                if (interactionInput.gameObject.activeSelf)
                {
                    interactionInput.SetIsRegressingToTrue();
                }
            }

            // Requests the Kami comment at most once, the first time the player leaves a trigger
            // with a non-empty comment string, in either state.
            if (!statuesParent.kamiAlreadyCommented && statuesParent.kamiDialogueString != "")
            {
                statuesParent.kamiAlreadyCommented = true;

                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(statuesParent.kamiDialogueString);
            }            
        }
    }

    public void PerformInteraction()
    {
        // Ignored during a push or while an emoji is still in flight; CanUseEmoji is then false
        // until the new tween completes.
        if (!isBeingPushed && CanUseEmoji)
        {        
            CanUseEmoji = false;

            SpawnEmoji();

            if (interactionInput.gameObject.activeSelf)
            {
                interactionInput.SetIsRegressingToTrue();
            }
        }
    }
}
