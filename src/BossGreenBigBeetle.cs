/*
 * Drives one large beetle minion of the green boss as a state machine whose states are mirrored as
 * Animator bools. Each frame, Update picks a melee slash, a vine projectile, following the target,
 * or jumping to another ground zone. Every state switch goes through ChangeStateTo, which allows
 * one change per frame. FixedUpdate turns the walk state into horizontal velocity. Attack turns, a
 * shared attack cooldown, free minion indexes and the pool are all kept on the BossGreen found in
 * Awake; OnEnable claims an index from it, and MinionDeath gives that index back and returns the
 * object to the pool.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BossGreenBigBeetle : MonoBehaviour, IDamageable, GreenMinionInterface
{
    /// <summary>
    /// Defaults to BigBeetle.
    /// </summary>
    public BossGreen.GreenMinionType MinionType { get; set; } = BossGreen.GreenMinionType.BigBeetle;
    public BossGreen BossGreen { get; private set; }

    /// <summary>
    /// This class only ever sets it to true, in TakeHit.
    /// </summary>
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public bool IsBuffed { get; private set; }
    public bool IsGrounded { get; private set; }
    /// <summary>
    /// Raised when an attack starts. The hitbox script only hits the player while this is true and
    /// clears it once the player registers the hit, so each attack lands on the player at most
    /// once.
    /// </summary>
    public bool NewAttack { get; set; }

    /// <summary>
    /// Assigned only when the slash (attack2) starts; starting the projectile attack leaves the
    /// previous value.
    /// </summary>
    public int CurrentDamage { get; private set; }

    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private HitEffectsScript hitEffects;

    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    [SerializeField] private Transform aux;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private BossGreenMinionCollision minionCollision;

    /// <summary>
    /// The enum name of this value doubles as the Animator bool parameter name.
    /// </summary>
    public BigBeetleState currentState;
    /// <summary>
    /// Non-null only while a jump tween runs; while set, IsGrounded stays false and sorting-layer
    /// changes are ignored.
    /// </summary>
    private Tween currentTween;
    /// <summary>
    /// Per-instance copy, so fading the hit flash does not touch other renderers sharing the
    /// original material.
    /// </summary>
    private Material spriteMaterial;

    private FMOD.Studio.EventInstance slashSoundInstance;
    private FMOD.Studio.EventInstance projectileAntecipationSoundInstance;

    /// <summary>
    /// Scratch vector reused every frame; PersecuteLogic also leaves the chosen jump point in it
    /// for PrepareJumpToPlatform to copy.
    /// </summary>
    private Vector3 workVector = new Vector2();
    private Vector3 defaultScale;
    private Vector3 targetZone;
    private Vector3 currentMinionZone;
    private Vector2 target;
    private Vector2 currentJumpTarget;

    private bool isFollowingTarget;
    private bool isBlinking;
    private bool isExitingState;
    private bool isResting;

    private float curveTime;
    private float currentHealth;
    private float distance1;
    private float distance2;
    private float walkCurveTime;
    private float blinkCurveTime;
    /// <summary>
    /// Horizontal reach for the melee check. It starts at 0, widens to the follow distance when a
    /// follow starts and narrows to the melee distance once the target is inside.
    /// </summary>
    private float currentTargetDistanceX;
    /// <summary>
    /// Start time of the last strong attack; the slash and the projectile share this one cooldown.
    /// </summary>
    private float strongAttackTime;
    private float restStartTime;
    private float followStartTime;
    /// <summary>
    /// Static, so the jump cooldown is shared by every beetle instance, not kept per beetle.
    /// </summary>
    private static float globalJumpLastTime;

    /// <summary>
    /// Slot borrowed from BossGreen.minionUnusedIndexes that identifies this beetle in the shared
    /// attack order.
    /// </summary>
    private int uniqueIndex;
    /// <summary>
    /// +1 or -1 along x; kept in step with the 180° Y rotation done in Flip.
    /// </summary>
    private int facingDirection;
    private int targetDirection;
    private float projectileAngle;

    /// <summary>
    /// Sleep is an alias of none, so both names compare equal.
    /// </summary>
    public enum BigBeetleState
    {
        none,
        idle,
        walk,
        jump,
        turn,
        land,
        attack1,
        attack2,
        attack3,
        fall,
        intro,
        Sleep = none // before its intro the beetle has no state
    }

    private void Awake()
    {
        // Captured once so every reuse from the pool restores the original scale.
        defaultScale = transform.localScale;
        BossGreen = FindObjectOfType<BossGreen>();
    }

    private void Start()
    {
        // Copying the material keeps the per-instance _AddedColorFade writes in Update local to
        // this beetle.
        spriteMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = spriteMaterial;
        spriteMaterial.SetColor("_AddedColor", BossGreen.bossGreenData.minionHitFlashColor);
    }

    /// <summary>
    /// Runs on every activation from the pool, and before Start on the first one. It needs a free
    /// entry in minionUnusedIndexes; with an empty list, index 0 throws.
    /// </summary>
    private void OnEnable()
    {
        isExitingState = false;
        facingDirection = 1;
        IsGrounded = false;

        // Paired with the decrement in MinionDeath, so BossGreen's buffed count stays balanced.
        IsBuffed = true;
        BossGreen.numberOfBuffedMinions++;

        isFollowingTarget = false;
        // The beetle starts inert: no hurtbox and no gravity until StartIntroFall and EndIntro
        // switch them on.
        isResting = true;
        hurtbox.enabled = false;
        rb.gravityScale = 0;
        uniqueIndex = BossGreen.minionUnusedIndexes[0];
        BossGreen.minionUnusedIndexes.RemoveAt(0);
        spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        spriteRenderer.sortingOrder = BossGreen.bossGreenData.bigBeetleOrderInLayer;
        transform.localScale = defaultScale;

        currentHealth = BossGreen.bossGreenData.bigBeetleHealth;
    }

    private void Update()
    {
        // Outside a boss fight, the beetle just deactivates itself.
        if (GameMaster.IsFightingBoss)
        { 
            // Fades the hit flash along the data curve from the moment of the hit; once the curve
            // reaches 1, the value is pinned at 1 and blinking stops.
            if (isBlinking)
            {
                blinkCurveTime += Time.deltaTime;
                float fade = BossGreen.bossGreenData.minionHitFlashCurve.Evaluate(blinkCurveTime);

                if (fade >= 1)
                {
                    fade = 1;
                    isBlinking = false;
                }

                spriteMaterial.SetFloat("_AddedColorFade", fade);
            }

            // Resting ends after the rest time. followStartTime restarts here, so the minimum
            // follow time before a projectile counts from the end of the rest.
            if (isResting && Time.time >= restStartTime + BossGreen.bossGreenData.bigBeetleRestTime)
            {
                followStartTime = Time.time;
                isResting = false;
            }

            // Falling faster than 0.1 or moving on a tween means airborne. If neither branch
            // matches, the previous IsGrounded value is kept.
            if (rb.velocity.y <= -0.1f || currentTween != null)
            {
                IsGrounded = false;
            }
            else if (minionCollision.IsGrounded && currentTween == null)
            {
                IsGrounded = true;
            }

            // If a state change already happened this frame, for example from EndAttack, all
            // decisions are skipped until the reset at the end of Update.
            if (!isExitingState)
            {
                if (currentState == BigBeetleState.fall && IsGrounded)
                {
                    PlayLandSound();
                    GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleLandScreenShake.x, BossGreen.bossGreenData.bigBeetleLandScreenShake.y, 0);
                    ChangeStateTo(BigBeetleState.land);
                }
                else if (currentState == BigBeetleState.walk || currentState == BigBeetleState.idle)
                {
                    if (IsGrounded)
                    {
                        // The aim point is the first enemy target, raised by spiderTargetAddedY;
                        // PersecuteLogic uses it for zone matching.
                        target.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + BossGreen.bossGreenData.spiderTargetAddedY);

                        if (target.x < transform.position.x)
                        {
                            targetDirection = -1;
                        }
                        else
                        {
                            targetDirection = 1;
                        }

                        //Obtém a zona mais próxima do minion aliado considerando o x para as checagens abaixo
                        currentMinionZone = BossGreen.ReturnClosestZoneFromTarget(aux.position);
                       
                        //Checar se o target é o player, se for, então a posição que será checada não é o alvo mas sim a câmera
                        bool isPlayer = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag");

                        //Checar se a distância projétil é válida
                        bool isProjectileDistanceValid = (!isPlayer && (Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= BossGreen.bossGreenData.bigBeetleProjectileMaxDistanceFromTarget.x && Mathf.Abs(transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= BossGreen.bossGreenData.bigBeetleProjectileMaxDistanceFromTarget.y))
                            || (isPlayer && (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) <= BossGreen.bossGreenData.bigBeetleProjectileMaxDistanceFromTarget.x && Mathf.Abs(transform.position.y - Camera.main.transform.position.y) <= BossGreen.bossGreenData.bigBeetleProjectileMaxDistanceFromTarget.y));

                        //Se estiver perto do alvo, realizar o ataque corpo-a-corpo
                        if (Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= currentTargetDistanceX
                            && Mathf.Abs(transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= BossGreen.bossGreenData.bigBeetleMeleeAttackDistanceFromTarget.y)
                        {
                            // Narrowing the reach lets the beetle keep attacking within melee
                            // range. The wider follow distance comes back only when a new follow
                            // starts.
                            currentTargetDistanceX = BossGreen.bossGreenData.bigBeetleMeleeAttackDistanceFromTarget.x;
                            isFollowingTarget = false;

                            //Se estiver apto a realizar a forte, ocupar sua posição na fila de ataque
                            if (Time.time >= strongAttackTime + BossGreen.bossGreenData.bigBeetleStrongAttackCooldown)
                            {
                                // A ready strong attack pushes this beetle to the front of the
                                // shared attack order.
                                BossGreen.InsertUniqueIndexToAttackOrderFirst(uniqueIndex);
                            }

                            //Se for a vez do alvo ser atacado e estiver passado do tempo dos minions, realizar o ataque
                            if (BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) && Time.time >= (BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown) && facingDirection == targetDirection)
                            {
                                BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                                BossGreen.StartGlobalMinionAtkCooldown();
                                NewAttack = true;

                                // Only the slash is triggered here, and only when the strong
                                // cooldown has elapsed.
                                if (Time.time >= strongAttackTime + BossGreen.bossGreenData.bigBeetleStrongAttackCooldown)
                                {
                                    StartSlashSound();
                                    strongAttackTime = Time.time;
                                    CurrentDamage = BossGreen.bossGreenData.bigBeetleSlashDamage;
                                    ChangeStateTo(BigBeetleState.attack2);
                                }
                            }
                            else if (!FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x))
                            {
                                ChangeStateTo(BigBeetleState.idle);
                            }
                        }
                        //Se estiver longe do player mas perto na posição em Y, realizar o ataque à distância, se não, seguir o alvo
                        else if (Time.time >= followStartTime + BossGreen.bossGreenData.bigBeetleMinFollowTimeForProjectile && Time.time >= strongAttackTime + BossGreen.bossGreenData.bigBeetleStrongAttackCooldown && isProjectileDistanceValid)
                        {
                            // Reached outside melee reach once the beetle has followed long enough
                            // and the strong cooldown is over. When the target has PlayerTag,
                            // projectile range is measured against the main camera position
                            // instead of the target.
                            isFollowingTarget = false;
                            BossGreen.InsertUniqueIndexToAttackOrderFirst(uniqueIndex);

                            int dir;

                            if (transform.position.x > GameMaster.CurrentTargetForEnemiesList[0].position.x)
                            {
                                dir = -1;
                            }
                            else
                            {
                                dir = 1;
                            }

                            // The vine attack fires only when facing the target's side and holding
                            // the turn. Otherwise the beetle first drops to idle, and on later
                            // frames turns to face.
                            if (dir == facingDirection && BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) && Time.time >= (BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown))
                            {
                                StartProjectileAntecipationSound();
                                BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                                BossGreen.StartGlobalMinionAtkCooldown();
                                strongAttackTime = Time.time;
                                NewAttack = true;
                                ChangeStateTo(BigBeetleState.attack3);
                            }
                            else if (currentState != BigBeetleState.idle)
                            {
                                // Going to idle here blocks further changes this frame; FaceTarget
                                // runs on a later frame once idle.
                                ChangeStateTo(BigBeetleState.idle);
                            }
                            else
                            {
                                FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
                            }
                        }
                        //Seguir se o alvo estiver fora dessas distâncias
                        else
                        {
                            // Outside both attack ranges the beetle gives up its attack slot so
                            // other minions can take the turn.
                            BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);

                            if (!isFollowingTarget)
                            {
                                // A follow starts only if no turn was needed and the rest is over.
                                // It resets the walk curve and follow timer and widens the reach.
                                if (!FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x) && !isResting)
                                {
                                    followStartTime = Time.time;
                                    isFollowingTarget = true;
                                    walkCurveTime = 0;
                                    currentTargetDistanceX = BossGreen.bossGreenData.bigBeetleFollowDistance;
                                }                            
                            }
                            else
                            {
                                PersecuteLogic();
                            }
                        }
                    }
                    else
                    {
                        // Losing ground while idle or walking switches to fall; the fall branch
                        // above then lands it once grounded.
                        ChangeStateTo(BigBeetleState.fall);
                    }
                }
                else
                {
                    // In any other state (attacks, turn, jump, land, fall, intro, none) the beetle
                    // holds no attack slot.
                    BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                }
            }

            // Re-arms ChangeStateTo for the next frame.
            isExitingState = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walk speed comes from the walk curve, evaluated on time since walking began and signed by
    /// facing. Vertical velocity is kept so gravity still acts. Every other state zeroes horizontal
    /// velocity.
    /// </summary>
    private void FixedUpdate()
    {
        if (currentState == BigBeetleState.walk)
        {
            walkCurveTime += Time.deltaTime;
            workVector.Set(BossGreen.bossGreenData.bigBeetleWalkCurve.Evaluate(walkCurveTime) * facingDirection, rb.velocity.y, 0);
        }
        else
        {
            walkCurveTime = 0;
            workVector.Set(0, rb.velocity.y, 0);
        }

        rb.velocity = workVector;
    }

    /// <summary>
    /// The new bool is set before the old one is cleared. Example: idle to walk sets "walk" true,
    /// then "idle" false. none has no bool, so it is never cleared. Repeated or second same-frame
    /// requests are ignored.
    /// </summary>
    private void ChangeStateTo(BigBeetleState newState)
    {
        if (newState != currentState && !isExitingState)
        {
            anim.SetBool(newState.ToString(), true);

            if (currentState != BigBeetleState.none)
            {
                anim.SetBool(currentState.ToString(), false);
            }

            currentState = newState;

            isExitingState = true;
        }
    }

    /// <summary>
    /// Plays the intro sound and enters the intro state.
    /// </summary>
    public void BigBeetleIntro()
    {
        PlayIntroSound();
        ChangeStateTo(BigBeetleState.intro);
    }

    /// <summary>
    /// Unlike ChangeStateTo, this ignores the once-per-frame guard, so death can always clear the
    /// state.
    /// </summary>
    private void SetStateToNull()
    {
        if (currentState != BigBeetleState.none)
        {
            anim.SetBool(currentState.ToString(), false);
        }

        currentState = BigBeetleState.none;

        isExitingState = true;
    }

    /// <summary>
    /// Copies workVector as the jump point, so it must follow the workVector.Set in PersecuteLogic
    /// directly. It stamps the shared jump time, starting the global jump cooldown for all beetles.
    /// </summary>
    private void PrepareJumpToPlatform()
    {
        ChangeStateTo(BigBeetleState.jump);

        currentJumpTarget = workVector;

        isFollowingTarget = false;

        globalJumpLastTime = Time.time;
    }

    /// <summary>
    /// Gravity is off during the tween so physics does not fight the transform motion. The old
    /// tween is killed first, so SetLayerToPlayer sees currentTween as null and applies. On
    /// completion, gravity returns and clearing currentTween lets IsGrounded become true again.
    /// </summary>
    private void JumpOnPlatform()
    {
        rb.gravityScale = 0;

        GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleJumpScreenShake.x, BossGreen.bossGreenData.bigBeetleJumpScreenShake.y, 0);

        PlayJumpSound();

        KillCurrentTweenIfNotNull();

        SetLayerToPlayer();

        currentTween = transform.DOJump(currentJumpTarget, BossGreen.bossGreenData.spiderJumpTweenHeight, 1, BossGreen.bossGreenData.spiderJumpBaseDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            rb.gravityScale = 1;
            currentTween = null;

            GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleLandScreenShake.x, BossGreen.bossGreenData.bigBeetleLandScreenShake.y, 0);
        });
    }

    /// <summary>
    /// currentMinionZone comes from Update this frame; zones are read as x = left edge, y = right
    /// edge, z = height.
    /// </summary>
    private void PersecuteLogic()
    {
        //Se estiver na mesma zona que o alvo, seguir horizontalmente até alcançar o player
        if (currentMinionZone == BossGreen.ReturnClosestZoneFromTarget(target))
        {
            // A needed turn takes priority; otherwise the beetle walks toward the target.
            if (!FaceTarget(target.x))
            {
                ChangeStateTo(BigBeetleState.walk);
            }
        }
        //Caso contrário, se estiver em zonas diferentes, procurar outra zona pulável mais próxima do target considerando o X atual
        else
        {
            int dir;

            if (target.x > transform.position.x)
            {
                dir = 1;
            }
            else
            {
                dir = -1;
            }

            // Limits the target x to the beetle's horizontal jump reach. Example: beetle at 0, max
            // reach 5, target at 12 gives clampX = 5.
            float clampX = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, transform.position.x - BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x, transform.position.x + BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x);
            // Vector3.zero acts as the "no zone chosen yet" marker.
            targetZone = Vector3.zero; //Guardar a melhor posição de pulo

            //Loop pelas zonas do chão para achar aquelas mais próximas da posição do alvo
            for (int i = 0; i < BossGreen.bossGreenData.spawnZones.Length; i++)
            {
                //Se a zona existe e for pulável
                if (Mathf.Abs(BossGreen.bossGreenData.spawnZones[i].z - aux.position.y) <= BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y && Mathf.Abs(Mathf.Clamp(transform.position.x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y) - transform.position.x) <= BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x)
                {
                    //Se ainda não houver zona escolhida, comparar a distância do target com o melhor ponto na posição X dessa zona pulável e da zona atual do minion
                    if (targetZone == Vector3.zero)
                    {
                        // Scores a reachable zone by the distance from the target to clampX pulled
                        // into that zone's span at its height, against the same point on the
                        // current zone. Example: zone 3..8 at height 2 with clampX 5 gives the
                        // point (5, 2).
                        workVector.Set(Mathf.Clamp(clampX, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);
                        workVector.Set(Mathf.Clamp(clampX, currentMinionZone.x, currentMinionZone.y), currentMinionZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        bool a = distance1 < distance2;
                        // b forces zone 3 or 5 when standing on zone 4 and the target's zone is
                        // farther up or down than one jump allows.
                        bool b = currentMinionZone == BossGreen.bossGreenData.spawnZones[4] && (i == 3 || i == 5) && Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y;

                        if (a || b)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                    //Caso contrário, comparar a distância do target com o melhor ponto na posição X dessa zona pulável e da melhor zona encontrada até agora
                    else
                    {
                        //primeiro get distãnce do target com a zona atual
                        workVector.Set(Mathf.Clamp(clampX, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        // Later candidates are compared against the best zone found so far instead
                        // of the current zone.
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);
                        workVector.Set(Mathf.Clamp(clampX, targetZone.x, targetZone.y), targetZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        bool a = distance1 < distance2;
                        bool b = currentMinionZone == BossGreen.bossGreenData.spawnZones[4] && (i == 3 || i == 5) && Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y;

                        if (a || b)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }                 
                }
            }

            //Se a zona for válida realizar a lógica de pulo entre zonas, calculando o FaceDirection do minion e da direção de pulo com base em X da zona atual e da zona alvo
            if (targetZone != Vector3.zero && targetZone != currentMinionZone && Time.time >= globalJumpLastTime + BossGreen.bossGreenData.spiderJumpGlobalCooldown)
            {
                //Setando o ponto dispobilizado na zona para usar como ponto de pulo
                workVector.Set(Mathf.Clamp(transform.position.x + (Random.Range(Mathf.Clamp(BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x, 0, Mathf.Abs(Mathf.Clamp(transform.position.x, targetZone.x, targetZone.y) - transform.position.x)), BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x) * dir), (targetZone.x + BossGreen.bossGreenData.spiderPlatformAddedMargins), (targetZone.y - BossGreen.bossGreenData.spiderPlatformAddedMargins)), (targetZone.z + hurtbox.bounds.extents.y) - hurtbox.offset.y + 0.01f, 0);
                // The jump x is the beetle x plus dir times a random step between min(max reach,
                // gap to the zone) and max reach, kept inside the zone inset by the margins.
                // Example: gap 2 and reach 5 give Random.Range(2, 5). The y puts the hurtbox
                // bottom just above the zone height.
                currentJumpTarget = workVector;

                //Flip caso necessário
                if ((currentJumpTarget.x > transform.position.x && facingDirection == -1) || currentJumpTarget.x < transform.position.x && facingDirection == 1)
                {
                    // Makes facing match the jump direction before the jump state starts.
                    Flip();
                }

                PrepareJumpToPlatform();
            }
            //Se houver um obstáculo à frente, parar de seguir
            else if (Physics2D.Raycast(aux.position, transform.right, hurtbox.bounds.extents.x + 0.1f, BossGreen.bossGreenData.whatIsGround))
            {
                isFollowingTarget = false; //Isso evita que fique tentando seguir em direção a um obstáculo
            }
            else //Caso algum caso esteja faltando, voltar pro pseguir
            {
                // Nothing to jump to and no wall ahead, so the beetle keeps walking.
                ChangeStateTo(BigBeetleState.walk);
            }
        }
    }

    //Shake relacionado aos passos
    private void StepShakeAndSound()
    {
        // Despite the name, it only queues a screen shake; no sound plays here.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleWalkScreenShake.x, BossGreen.bossGreenData.bigBeetleWalkScreenShake.y, 0);
    }

    /// <summary>
    /// Cuts both looping attack sounds and starts a rest. The follow timer resets too, so the next
    /// projectile again needs the minimum follow time.
    /// </summary>
    private void EndAttack()
    {
        projectileAntecipationSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        slashSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        restStartTime = Time.time;
        followStartTime = Time.time;
        isResting = true;
        ChangeStateTo(BigBeetleState.idle);
    }

    public void EndTurn()
    {
        ChangeStateTo(BigBeetleState.idle);
    }

    private void EndJump()
    {
        ChangeStateTo(BigBeetleState.idle);
    }

    private void EndLand()
    {
        ChangeStateTo(BigBeetleState.idle);
    }

    /// <summary>
    /// Arms the beetle after the intro. Setting strongAttackTime to now makes the first strong
    /// attack wait a full cooldown.
    /// </summary>
    public void EndIntro()
    {
        isResting = true;
        hurtbox.enabled = true;
        restStartTime = Time.time;
        strongAttackTime = Time.time;
        rb.gravityScale = 1;
        ChangeStateTo(BigBeetleState.idle);
    }

    /// <summary>
    /// Clears velocity so the fall starts from rest under normal gravity.
    /// </summary>
    public void StartIntroFall()
    {
        rb.gravityScale = 1;
        rb.velocity = Vector2.zero;
    }

    private void EndHurt()
    {
        ChangeStateTo(BigBeetleState.idle);
    }

    private void SlashShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleSlashScreenShake.x, BossGreen.bossGreenData.bigBeetleSlashScreenShake.y, 1);
    }

    private void SetProjectileAngle()
    {
        // Angle in radians from aux to a point 0.5 above the target, then limited to the allowed
        // cone around facing.
        projectileAngle = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y + 0.5f - aux.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - aux.position.x);

        projectileAngle = ClampShootAngle(projectileAngle);
    }

    private void SpawnVine()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(BossGreen.bossGreenData.bigBeetleProjectileScreenShake.x, BossGreen.bossGreenData.bigBeetleProjectileScreenShake.y, 1);

        // The spawn point sits bigBeetleProjectileAuxDistance from aux along the clamped angle.
        workVector.Set(aux.position.x + Mathf.Cos(projectileAngle) * BossGreen.bossGreenData.bigBeetleProjectileAuxDistance, 
            aux.position.y + Mathf.Sin(projectileAngle) * BossGreen.bossGreenData.bigBeetleProjectileAuxDistance, 0);

        // Z rotation is the shot angle in degrees; Y follows the boss's Y rotation.
        BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.bigBeetleProjectileObj, workVector, Quaternion.Euler(0, BossGreen.transform.rotation.eulerAngles.y, projectileAngle * Mathf.Rad2Deg));
    }

    private float ClampShootAngle(float angle)
    {
        // Works in degrees relative to forward (0° facing right, 180° facing left). The data range
        // is mirrored when facing left. Example: range -10..40, facing left, target at 100°:
        // DeltaAngle(180, 100) = -80, clamped into -40..10 gives -40, and the result is 140° in
        // radians.
        float angleInDegrees = angle * Mathf.Rad2Deg;

        float forward = facingDirection == 1 ? 0f : 180f;

        float outside = Mathf.DeltaAngle(forward, angleInDegrees);

        float min = BossGreen.bossGreenData.bigBeetleProjectileAngleMinAndMax.x;
        float max = BossGreen.bossGreenData.bigBeetleProjectileAngleMinAndMax.y;

        if (facingDirection == -1)
        {
            float temp = -max;
            float temp2 = -min;
            min = temp;
            max = temp2;
        }

        float clampedOutside = Mathf.Clamp(outside, min, max);

        return (forward + clampedOutside) * Mathf.Deg2Rad;
    }

    private bool FaceTarget(float targetX)
    {
        // Returns true, and starts a turn unless one is running, only when the target is behind.
        // It never flips by itself, and a target at the same x counts as faced.
        if (targetX < transform.position.x && facingDirection == 1 || targetX > transform.position.x && facingDirection == -1)
        {
            if (currentState != BigBeetleState.turn)
            {
                ChangeStateTo(BigBeetleState.turn);
            }

            return true;
        }

        return false;
    }

    public void StartProjectileAntecipationSound()
    {
        // The instance is created once and reused. It is reattached on every start so it follows
        // the beetle.
        if (!projectileAntecipationSoundInstance.isValid())
        {
            projectileAntecipationSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_ProjectileAntecipation);
            projectileAntecipationSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(projectileAntecipationSoundInstance, gameObject, false);
        projectileAntecipationSoundInstance.start();
    }

    public void StartSlashSound()
    {
        if (!slashSoundInstance.isValid())
        {
            slashSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Slash);
            slashSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(slashSoundInstance, gameObject, false);
        slashSoundInstance.start();
    }

    public void PlayIntroSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Intro, transform.position);
    }

    public void PlayLandSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Land, transform.position);
    }

    public void PlaySlashSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Slash, transform.position);
    }

    public void PlayJumpSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Jump, transform.position);
    }

    public void PlayLightStepSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Step_Light, transform.position);
    }

    public void PlayHeavyStepSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Step_Heavy, transform.position);
    }

    private void Flip()
    {
        // facingDirection and the rotation change together, so transform.right keeps pointing the
        // way facingDirection says.
        facingDirection *= -1;
        transform.Rotate(0, 180, 0);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits on an inactive beetle are ignored.
        if (gameObject.activeSelf)
        {
            // Restarts the flash curve from zero on every hit.
            isBlinking = true;
            blinkCurveTime = 0;

            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            HasTakenHit = true;

            currentHealth -= amount;

            // At zero health or below, destroyed parts spawn turned 180° on Y when the hit came
            // from the -1 side, then the beetle returns to the pool.
            if (currentHealth <= 0)
            {
                float angle = 0;

                if (direction == -1)
                {
                    angle = 180;
                }

                BossGreenBreakableParts.currentMinionType = BossGreen.GreenMinionType.BigBeetle;

                BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.destroyedPartsObj, transform.position, Quaternion.Euler(0, angle, 0));

                MinionDeath();
            }
        }
    }

    public void Buff()
    {

    }

    public void Explode()
    {

    }

    public void MinionDeath()
    {
        // Stopping is done regardless of whether a sound ever started; the instances are reused on
        // the next activation.
        slashSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        projectileAntecipationSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        if (IsBuffed)
        {
            BossGreen.numberOfBuffedMinions--;
        }

        BossGreen.BigBeetleWasDefeated = true;
        SetStateToNull();
        // SetStateToNull leaves the guard raised, so it is lowered here for the next activation.
        isExitingState = false;
        facingDirection = 1;
        anim.ResetTrigger("trigger");
        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
        // Returns the index so the next OnEnable can claim it.
        BossGreen.minionUnusedIndexes.Add(uniqueIndex);
        KillCurrentTweenIfNotNull();
        BossGreen.activeMinions.Remove(this);
        BossGreen.gameObjectPoolBossGreen.Add(gameObject);
        // Resets the transform and sets facingDirection to 1, so a reused beetle starts unrotated,
        // facing +x.
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        gameObject.SetActive(false);
    }

    public float ReturnDistanceFromTarget()
    {
        // Straight-line distance from the pivot to the first enemy target.
        return Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position);
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    public void Intro()
    {
        
    }

    public Vector2 GetPosition()
    {
        // Returns aux rather than the transform, the same point used for zone and raycast checks.
        return aux.position;
    }

    public void SetLayerToMinions()
    {
        // Ignored during a jump, so the layer set at jump start holds for the whole tween.
        if (currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        }
    }

    public void SetLayerToPlayer()
    {
        if (currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionFrontPlayerName;
        }
    }
}
