using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Pooled warrior minion: faces the player, attacks on a timer, and after losing its health pulses
/// for a while and then explodes.
/// </summary>
public class TairaGreenWarrior : MonoBehaviour, IDamageable
{
    [field: SerializeField] public bool HasTakenHit { get; set; }
    [field: SerializeField] public bool CanTakeHit { get; set; }

    [SerializeField] Collider2D hurtbox;
    [SerializeField] HitEffectsScript hitEffectsScript;
    [SerializeField] Animator anim;
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] GameObject explosionAntecipationObj, surgeExplosionObj;

    TairaBossScript tairaBoss;

    float spriteFlashCounter, lastAttackTime;
    float currentHealth, explosionTimer;
    int facingDirection = 1;
    bool isExploding;
    Material material;

    Tween currentTween;
    bool isAttacking;

    EventInstance loopSound;



    #region Basic Unity Methods

    void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();

        //creates a unique material instance for this gameobject, based on the URP/2D Shader.
        //This way, it won't have weird hit flash effect issues when multiple taira enemies are taking hits at the same time
        material = Instantiate(spriteRenderer.material);
        spriteRenderer.material = material;

        //changes background removal shader into hit flash
        material.SetColor("_AddedColor", Color.green); //hit flash color
        material.SetFloat("_AddedColorFade", 1); //no hit flash
    }

    private void OnEnable()
    {
        //deciding which way it should be facing
        if (transform.right.x > 0) { facingDirection = 1; }
        else { facingDirection = -1; }
        // Keeps the boss from spawning another warrior until ReturnToPool clears this flag and
        // starts the cooldown.
        tairaBoss.GreenWarriorSpawned = true;
        currentHealth = tairaBoss.tairaData.greenWarriorMaxHealth;

        // Health, explosion state, sorting layer and flash all have to be reset here because a
        // pooled instance may come back mid-explosion.
        explosionTimer = 0;
        isExploding = false;

        //need this or it gets confused and doesn't attack right away
        lastAttackTime = Time.time - 999;

        // The explosion animation moves the sprite to another layer through ChangeLayerToEnemy, so
        // it is restored on reuse.
        spriteRenderer.sortingLayerName = "Player";
        explosionAntecipationObj.SetActive(false);
        material.SetFloat("_AddedColorFade", 1); //no hit flash

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_zombie_surge, transform.position);
    }

    void Flip()
    {
        facingDirection *= -1;
        transform.Rotate(0, 180, 0);
    }

    private void Update()
    {
        if (gameObject.activeSelf == false) { return; }

        if (GameMaster.IsFightingBoss == false)
        {
            ReturnToPool();
            return;
        }

        if (isExploding == false)
        {
            if (Time.time >= lastAttackTime + tairaBoss.tairaData.greenWarriorDelayBetweenAttacks)
            {
                // Waits, without pushing lastAttackTime back, while either hand is attacking, so
                // the warrior attacks as soon as both are free.
                if (tairaBoss.handArray[0].isAttacking == false && tairaBoss.handArray[1].isAttacking == false) //doesn't attack if hands are currently attacking
                {
                    // Turns to face target 0 before each attack; a target at exactly the same x
                    // never causes a flip.
                    if ((facingDirection == 1 && GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x) ||
                    (facingDirection == -1 && GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x)) //so the enemy always faces the player, if the player isn't to it's left or right
                    {
                        Flip();
                    }

                    lastAttackTime = Time.time;

                    isAttacking = true;
                    anim.SetTrigger("attackTrigger");

                    //Attack Sounds
                    if (loopSound.isValid() == false)
                    {
                        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_zombie_attack);
                    }
                    RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
                    loopSound.start();
                }
            }

            //hit flash - "Shader Graphs/2D/Background Removal"
            if (spriteFlashCounter > 0)
            {
                spriteFlashCounter -= Time.deltaTime;
                // InverseLerp maps the counter from flash duration down to 0 onto a fade of 0 to
                // 1: with a 0.2 s duration and 0.05 s left, the fade is 0.75, mostly back to
                // normal.
                material.SetFloat("_AddedColorFade", Mathf.InverseLerp(tairaBoss.tairaData.greenWarriorHurtFlashDuration, 0, spriteFlashCounter)); //hit flash for a bit, then goes back to normal
            }
        }
        else //pulses when about to explode
        {
            if (explosionTimer > 0)
            {
                // Sine remapped from -1..1 to 0..1, so the pulse swings between full flash and no
                // flash.
                float pulse = (Mathf.Sin(Time.time * tairaBoss.tairaData.greenWarriorExplosionPulseSpeed) + 1f) * 0.5f;
                material.SetFloat("_AddedColorFade", pulse);

                explosionTimer -= Time.deltaTime;

                // Runs only on the frame the timer crosses zero, because the enclosing check needs
                // the timer above zero.
                if (explosionTimer <= 0)
                {
                    anim.SetTrigger("instaExplodeTrigger");

                    if (loopSound.isValid())
                    {
                        loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }
                }
            }
        }
    }

    #endregion Basic Unity Methods

    //called in the middle of attack animations
    public void SetIsAttackingFalse()
    {
        isAttacking = false;
    }

    //called during the green warrior surge animation
    public void SurgeExplosionEffect()
    {
        surgeExplosionObj.SetActive(true);
    }

    //Called in the middle of the surge attack animations
    public void SpawnProjectiles()
    {
        // The counter is static and shared by every projectile, so it is reset before this burst
        // of three.
        TairaGreenProjectile.projectileCount = 0; //has to reset it here because of the surge attack, cause it doesn't proc the TairaBossScript.cs on mandala animation

        for (int i = 0; i < 3; i++)
        {
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.greenProjectileObj, transform.position, Quaternion.Euler(0,0,0));
        }
    }

    void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    //Called by animation event
    public void AttackDash()
    {
        KillCurrentTweenIfNotNull();

        // Dashes a fixed distance in the facing direction relative to where it is now; the x of
        // the data vector is the distance and the y is the duration.
        currentTween = transform.DOMoveX(transform.position.x + (tairaBoss.tairaData.greenWarriorAttackDistanceAndDuration.x * facingDirection), tairaBoss.tairaData.greenWarriorAttackDistanceAndDuration.y).
            SetEase(Ease.OutSine).OnComplete(() => { 
                currentTween = null; //so it is accepted by the if statement on TakeHit and doesn't try to kill an already finished tween
            });
    }

    //called during the surge attack explosion
    public void StartShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.x, tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.y, 0);
    }

    //Called in the middle explosion animation of the enemy
    public void ChangeLayerToEnemy()
    {
        spriteRenderer.sortingLayerName = "Enemy And Platforms";
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && tairaBoss != null)
        {
            if (loopSound.isValid())
            {
                // Stopped immediately here, unlike the fade-out at explosion, so a pooled warrior
                // never carries sound with it.
                loopSound.stop(STOP_MODE.IMMEDIATE);
            }

            // Clears pending triggers so a reused instance doesn't explode or attack right after
            // it is spawned.
            anim.ResetTrigger("instaExplodeTrigger");
            anim.ResetTrigger("attackTrigger");

            tairaBoss.GreenWarriorSpawned = false;
            // Marks when the spawn cooldown starts, whether the warrior died or the fight ended.
            tairaBoss.GreenWarriorCooldownStartTime = Time.time;
            tairaBoss.ReturnToPool(gameObject);
        }
    }

    #region Damage & Death

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        //so that if the player is attacking the boss it doesn't get hurt or filps
        if (attackerCollider.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
        {
            // Hits on layer 20 are ignored unless they come from the boss; a boss hit always deals
            // a third of max health, so three boss hits are enough to trigger the explosion.
            if(attackerCollider.CompareTag("BossTag"))
            {
                amount = tairaBoss.tairaData.greenWarriorMaxHealth / 3;
            }
            else
            {
                return;
            }
        }
        else
        {
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
        }

        currentHealth -= amount;
        // The 0.1 margin absorbs float rounding, and checking isExploding starts the explosion
        // only once however many more hits land.
        if (isExploding == false && currentHealth <= 0.1f)
        {
            explosionTimer = tairaBoss.tairaData.greenWarriorExplosionAntecipationDuration;
            isExploding = true;
            explosionAntecipationObj.SetActive(true);

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_zombie_explode, transform.position);
        }

        //if currently prepping/attacking, can't flip or hurt
        if (isAttacking == false || attackerCollider.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
        {
            //hit logic
            if (direction == facingDirection)
            {
                Flip();
            }

            // Stops any dash in progress so the hurt animation doesn't slide across the floor.
            KillCurrentTweenIfNotNull();
            SetIsAttackingFalse();
            anim.SetTrigger("hurtTrigger");

            //Hit Sound - if this is changed to anything else besides 'PlayOneShot' please update the taira boss script similar function
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_zombie_hurt, transform.position);
        }

        //hit flash
        spriteFlashCounter = tairaBoss.tairaData.greenWarriorHurtFlashDuration;

        //so that cortex knows this enemy took a hit when this is called by damageable script
        HasTakenHit = true;
    }

    #endregion Damage & Death

}
