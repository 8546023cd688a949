using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Esse é o estado padrão da fênix em todos os níveis, aqui que ela irá decidir o próximo estado.
/// </summary>
public class BossCrimsonHubState : BossCrimsonState {

    #region Class Variables 
    private System.Action[] levelLogics;
    private System.Collections.Generic.List<Vector2> possibleDirections = new System.Collections.Generic.List<Vector2>();
    #endregion

    #region Variables

    #region Private Variables
    /// <summary> Vai na tabela lá dos boss frame para pegar quanto tempo ela vai ficar negra esperando o player queimar ela. </summary>
    private bool idleLock = false;
    private float idleLockStartTime;
    private float currentIdleLockDuration;
    private float fullIdleLockDuration;

    /// <summary>
    /// Tendo como base o estado que a Crimson está, caso fique em um estado por muito tempo ele gera um "random" para decidir um estado.
    /// </summary>
    private int randomFactor;
        
    /// <summary> Numero 0 até algum entre o min e max delay da data </summary>
    private float currentDelayForPillar;
    #endregion

    #region Public Variables
    /// <summary> Caso precise evitar o teleport, e queira ficar ocioso o suficiente para implementar as pillars. </summary>
    public static bool skipTeleport;
    /// <summary> Diz se ela já se teleportou, bool utilizado por algumas mecanicas na mesma. </summary>
    public static bool alreadyTeleported;
    /// <summary> Como comentado no inicio da fase, não há tempo de ociosidade, esse boll quando true determina isso. </summary>
    public static bool ignoreIdleTime;
    /// <summary> Como parte da mecanica da segunda fase, as coisas piscam as vezes, ele fica true para informar que deve ficar false. </summary>
    public static bool spawnedPillar;
    /// <summary> Esse ativa o delay para spawnar as barras de fogo no hub. </summary>
    public static bool canSpawnPillar;
    /// <summary> Algumas mecanicas pedem para que ela não se teleporte e não spawe barras de fogo, caso true reivera isso. </summary>
    public static bool skipPillars;
    #endregion

    #endregion

    #region Constructor
    public BossCrimsonHubState(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName) {
        // The array order is the fight level order: level 1 runs entry 0.
        // DataSingleton.BossFightLevel must stay within 1 to 10, or LogicUpdate and Enter index
        // past the ends of this array and the data arrays.
        levelLogics = new System.Action[] { LogicUpdateLv1, LogicUpdateLv2, LogicUpdateLv3, LogicUpdateLv4, LogicUpdateLv5, 
                                            LogicUpdateLv6, LogicUpdateLv7, LogicUpdateLv8, LogicUpdateLv9, LogicUpdateLv10 };
    }
    #endregion

    #region Base Methods
    public override void DoChecks() {
        base.DoChecks();
    }

    public override void Enter() {
        base.Enter();
        bossCrimson.FacePlayer();
        bossCrimson.SetVelocityZero();
        // The trigger flag is only cleared when no tween is running. This leaves the collider as
        // it is while a tween is still moving the boss.
        if (bossCrimson.currentTween is null) bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
        // ignoreIdleTime is a one-shot flag. It is consumed here so only the next visit skips the
        // idle wait.
        if (ignoreIdleTime) {
            idleLock = false;
            ignoreIdleTime = false;
        } else {
            idleLock = true;
        }
        idleLockStartTime = Time.time;
        bossCrimson.Anim.SetBool("hub", true);

        // The same zero-based level index picks the min and max idle times. For level 3, entries
        // [2] of both idle arrays are used.
        int dataIndex = DataSingleton.BossFightLevel - 1;
        /// Ao entrar no hub ele decide um random para saber o proximo estado.
        Randomize();

        /// É output da data, esse é o jeito de comparar suspeito que seja, por isso não ficou armazenado em uma variavel.
        if (skipTeleport) {
            // alreadyTeleported is forced to true so the level logic treats this visit as the
            // after-teleport visit and picks an attack instead of teleporting.
            alreadyTeleported = true;
            // Esperar menos tempo antes de realmente irá para próximo estado.
            currentIdleLockDuration = bossCrimsonData.idleTimeSkipTeleportMultiplier * Random.Range(bossCrimsonData.bossCrimsonMinIdleArray[dataIndex], bossCrimsonData.bossCrimsonMaxIdleArray[dataIndex]);
        } else if (!alreadyTeleported) {
            // fullIdleLockDuration is kept between entries. The after-teleport branch below reuses
            // the value rolled on the visit before the teleport instead of rolling again.
            fullIdleLockDuration = Random.Range(bossCrimsonData.bossCrimsonMinIdleArray[dataIndex], bossCrimsonData.bossCrimsonMaxIdleArray[dataIndex]);
            if (DataSingleton.BossFightLevel < bossCrimsonData.fourthPhaseMinLvToUse || bossCrimson.FourthPhaseIsActive) {
                // The current health state indexes the multiplier array directly here. It must be
                // a valid index into idleTimeMultiplierPerHealthStageArray.
                fullIdleLockDuration *= bossCrimsonData.idleTimeMultiplierPerHealthStageArray[bossCrimson.CrimsonCurrentHealthState];
            } else {
                // Once the level reaches fourthPhaseMinLvToUse and the fourth phase is not yet
                // active, the multiplier of the next health stage is used. The index is clamped to
                // 0..2, so health state 2 stays at 2 and the multiplier array needs at least three
                // entries.
                fullIdleLockDuration *= bossCrimsonData.idleTimeMultiplierPerHealthStageArray[Mathf.Clamp(bossCrimson.CrimsonCurrentHealthState + 1, 0, 2)];
            }
            // For example, a roll of 4 seconds, a stage multiplier of 0.5 and a before-teleport
            // multiplier of 1.5 give a 3 second idle before teleporting.
            currentIdleLockDuration = fullIdleLockDuration * bossCrimsonData.idleTimeMultiplierBeforeTeleport;
        } else {
            // This branch runs only when alreadyTeleported is already true on entry without
            // skipTeleport. Exit clears that flag, so another state must set it before the hub is
            // entered again.
            currentIdleLockDuration = fullIdleLockDuration * bossCrimsonData.idleTimeMultiplierAfterTeleport;
        }

        /// Usado pela atk inner force. Nessa hora ficaria um tempo grande sem o boss se mover, evita esse problema.
        if (skipPillars) {
            // Both flags are cleared before returning, so the pillars are not armed on this visit.
            // The next visit starts with no pillar recorded.
            skipPillars = false;
            spawnedPillar = false;
            return;
        }
        /// Estou usando isso para spawnar as pillars quando ela se téleportar, pois caso spawn ao teleportar a duração é muito longa.
        if (!alreadyTeleported || skipTeleport) {
            // No pillars at health state 0. spawnedPillar blocks arming again right after a pillar
            // was summoned during the previous visit.
            if (bossCrimson.CrimsonCurrentHealthState >= 1 && !spawnedPillar) {
                canSpawnPillar = true;
                // A delay of zero lets the pillar fire on the first LogicUpdate after entry, as
                // soon as the other conditions hold.
                currentDelayForPillar = 0f;
            }
            // The flag is reset whether or not the pillar was armed, so it only blocks the single
            // visit that follows a summon.
            spawnedPillar = false;
        }
    }

    public override void Exit() {
        base.Exit();
        // These static flags are shared by all instances. Clearing them on every exit keeps a skip
        // or teleport mark from leaking into a later visit.
        skipTeleport = false;
        alreadyTeleported = false;
        bossCrimson.SetVelocityZero();
    }
    
    public override void LogicUpdate() {
        base.LogicUpdate();
        if (isGrounded) {
            // The collider flag is only changed when it differs, and the ground fire only surges
            // or fades on a real change, so these calls do not repeat every frame.
            if (bossCrimson.BossPlayerColliderShouldBeTrigger) bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
            if (!bossCrimson.groundFireScript.GroundFireIsActive) bossCrimson.groundFireScript.Surge();
        } else {
            if (bossCrimson.groundFireScript.GroundFireIsActive) bossCrimson.groundFireScript.Fade();
        }
        
        // The pillar waits while a dash teleport is pending. canSpawnPillar stays true, so the
        // pillar fires on a later frame once the dash flag clears.
        if (bossCrimson.CrimsonCurrentHealthState > 0 && !CrimsonTeleportState.scorchingDashTeleport && canSpawnPillar && Time.time >= startTime + currentDelayForPillar) {
            // Both flags are set before summoning, so the pillar fires once per arming, and the
            // next Enter will not arm it again.
            canSpawnPillar = false;
            spawnedPillar = true;
            SummonFirePillars();
        }

        /// O delay no mínimo vai parar para o teleport que serve para pillar ativar e tudo bem. Se falta outro stop para
        /// idle time é só usar dele que reduz o código.
        if (idleLock && Time.time >= idleLockStartTime + currentIdleLockDuration && bossCrimson.currentTween is null) {
            idleLock = false;
        }

        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted) {
            // The level index is read every frame, so a level change during the fight switches the
            // decision logic on the next update. The logic is paused while the boss is being
            // executed or when no boss fight is running.
            levelLogics[DataSingleton.BossFightLevel - 1].Invoke();
        }
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
    }
    #endregion

    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv1() {
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
            } else {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState); 
            }
        }
    }

    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv2() {
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    // randomFactor is in 1..100, so "<= 80" is an 80 percent chance and "> 40" is
                    // a 60 percent chance.
                    if (randomFactor <= 80) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    // At health state 0 this always falls through to Vengeful Flame.
                    if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                }

                // A new roll is made only if the boss is still in this state. When the state is
                // left, Enter rolls again on the next visit.
                if (!isExitingState) {
                    Randomize();
                }
            } else {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
            }
        }
    }

    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv3() {
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    // Up close, the comet is chosen whenever its cooldown allows. Otherwise Hell's
                    // Fountain is used, with no random roll.
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    // The branches are checked in order. A roll from 41 to 50 that fails the comet
                    // cooldown can still reach Hell's Fountain below.
                    if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
            }
        }
    }

    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv4() {
        /// Essa ideia de atividar a mecanica antes do primeiro teleport serve para que deixe mais facil para o jogador achar essa mecanica.
        /// Diferente das barras de fogo, que ela põem antes da atk e fica obvio qual etapa do combat o player está.
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                // Before the first teleport there is a 50 percent chance of Scrolling Pillars if
                // its cooldown allows. Otherwise the boss teleports.
                if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                } else {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv5() {
        /// Essa é a mecanica mais complexa junta a barra de fogo, tem tempo de reação curto, interfere na visão do jogador e PD SE BEM ABUSADA EM LOOP.
        /// Caso o boss possa se teleportar não pode spawnar essa atk, isso evitaria casos onde o boss é teleportado pela mecanica e permite ela de novo,
        /// gerando um loop e permitindo abuso da mecanica.
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    // Fire From Above is checked first. A roll from 41 to 60 goes to the comet
                    // only if Fire From Above is on cooldown.
                    if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    // Far away, rolls 1 to 80 try Fire From Above first. Rolls 61 to 100 then fall
                    // back to the comet, and the rest to Vengeful Flame.
                    if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                } else {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv6() {
        if (isGrounded && !isExitingState && !idleLock) {
            if (alreadyTeleported) {
                /// Dash tem prioridade e faz bool do dash voltar a false.
                if (CrimsonTeleportState.scorchingDashTeleport) {
                    // A pending dash is served before any distance check. The flag is set on the
                    // earlier visit, before the teleport.
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScorchingDash);
                    /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                    /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                /// Bool não pode ser true em duas instancias em teoria, por isso não é um if, else.
                if (randomFactor > 50 && bossCrimson.CheckScorchingDashCooldown() && !BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget) {
                    // Only the flag is set here, with no state change. The guarded ChangeState
                    // below then sends the boss to the teleport state, which carries out the dash.
                    CrimsonTeleportState.scorchingDashTeleport = true; /// Na função de teleport isso faz o DASH ocorrer.
                } else if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                    // Scrolling Pillars leaves the state, so the isExitingState check below stops
                    // it from being replaced by a teleport.
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                }

                // This is reached with no change yet when the dash flag was set or when neither
                // option was picked, so it always leads to a teleport.
                if (!isExitingState) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv7() {
        if (isGrounded && !isExitingState && !idleLock) {
            /// Mecanica prioritária de todas entre a lv6 e 10, os records de dano provavelmente serão nela.
            if (bossCrimson.CheckBlackoutCooldown() && randomFactor > 50) {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkSearingSpears);
            } else if (alreadyTeleported) {
                /// Dash tem prioridade e faz bool do dash voltar a false.
                if (CrimsonTeleportState.scorchingDashTeleport) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScorchingDash);
                    /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                    /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                /// Bool não pode ser true em duas instancias em teoria, por isso não é um if, else.
                if (randomFactor > 50 && bossCrimson.CheckScorchingDashCooldown() && !BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget) {
                    CrimsonTeleportState.scorchingDashTeleport = true; /// Na função de teleport isso faz o DASH ocorrer.
                } else if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                }

                if (!isExitingState) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv8() {
        if (isGrounded && !isExitingState && !idleLock) {
            /// Mecanica prioritária de todas entre a lv6 e 10, os records de dano provavelmente serão nela.
            if (bossCrimson.CheckBlackoutCooldown() && randomFactor > 50) {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkSearingSpears);
            } else if (alreadyTeleported) {
                /// Dash tem prioridade e faz bool do dash voltar a false.
                if (CrimsonTeleportState.scorchingDashTeleport) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScorchingDash);
                    /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                    /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                    if (bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    }
                } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                            GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                    if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                } else {
                    if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                    } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                    } else {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                    }
                }

                if (!isExitingState) {
                    Randomize();
                }
            } else {
                /// Bool não pode ser true em duas instancias em teoria, por isso não é um if, else.
                if (randomFactor > 50 && bossCrimson.CheckScorchingDashCooldown() && !BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget) {
                    CrimsonTeleportState.scorchingDashTeleport = true; /// Na função de teleport isso faz o DASH ocorrer.
                } else if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                }

                if (!isExitingState) {
                    // A pending dash always takes the plain teleport. Otherwise a ready Teleport
                    // Explosion replaces the plain teleport.
                    if (!CrimsonTeleportState.scorchingDashTeleport && bossCrimson.CheckTeleportExplosionCooldown()) {
                        // The animator bool is set on both paths so a value left from an earlier
                        // visit cannot pick the wrong teleport animation.
                        bossCrimson.Anim.SetBool("teleportExplosion", true);
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkTeleportExplosion);
                    } else {
                        bossCrimson.Anim.SetBool("teleportExplosion", false);
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                    }
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv9() {
        /// Aqui adicionou-se uma nova mecanica prioritária, o non-state update não deve ser usado pois interfere em todos os possíveis estados.
        if (isGrounded && !isExitingState) {
            // Hallucinate is checked before the idle lock, so it can cut the idle wait short
            // whenever its cooldown is ready and the target is closer than the debuff distance.
            if (bossCrimson.CheckHallucinateCooldown() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) < bossCrimsonData.hallucinateMaximumDistanceForDebuff) {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHallucinate);
            } else if (!idleLock) {
                /// Mecanica prioritária de todas entre a lv6 e 10, os records de dano provavelmente serão nela.
                if (bossCrimson.CheckBlackoutCooldown() && randomFactor > 50) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkSearingSpears);
                } else if (alreadyTeleported) {
                    /// Dash tem prioridade e faz bool do dash voltar a false.
                    if (CrimsonTeleportState.scorchingDashTeleport) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScorchingDash);
                        /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                        /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                    } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                        if (bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                        }
                    } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                                GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                        if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                        } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                        }
                    } else {
                        if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                        } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                        }
                    }

                    if (!isExitingState) {
                        Randomize();
                    }
                } else {
                    /// Bool não pode ser true em duas instancias em teoria, por isso não é um if, else.
                    if (randomFactor > 50 && bossCrimson.CheckScorchingDashCooldown() && !BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget) {
                        CrimsonTeleportState.scorchingDashTeleport = true; /// Na função de teleport isso faz o DASH ocorrer.
                    } else if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                    }

                    if (!isExitingState) {
                        if (!CrimsonTeleportState.scorchingDashTeleport && bossCrimson.CheckTeleportExplosionCooldown()) {
                            bossCrimson.Anim.SetBool("teleportExplosion", true);
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkTeleportExplosion);
                        } else {
                            bossCrimson.Anim.SetBool("teleportExplosion", false);
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                        }
                    }
                }
            }
        }
    }
    /// <summary> Nessa estado é decidido qual deve ser o proximo estado, a lógica depende da fase da fenix. </summary>
    private void LogicUpdateLv10() {
        /// Mostra como a mecanica prioritária é fundamentalmente uma mecanica que permanece prioritária, facilita suporte para novas ideias.
        if (isGrounded && !isExitingState) {
            // This check comes first and ignores the idle lock. At health state 0 on a level at or
            // above fourthPhaseMinLvToUse, the boss goes straight to Explosive Wings.
            if (bossCrimson.CrimsonCurrentHealthState == 0 && DataSingleton.BossFightLevel >= bossCrimsonData.fourthPhaseMinLvToUse) {
                bossCrimson.Anim.SetBool("fightStartTransition", true);
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkExplosiveWings);
            } else if (bossCrimson.CheckHallucinateCooldown() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) < bossCrimsonData.hallucinateMaximumDistanceForDebuff) {
                bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHallucinate);
            } else if (!idleLock) {
                /// Mecanica prioritária de todas entre a lv6 e 10, os records de dano provavelmente serão nela.
                if (bossCrimson.CheckBlackoutCooldown() && randomFactor > 50) {
                    bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkSearingSpears);
                } else if (alreadyTeleported) {
                    /// Dash tem prioridade e faz bool do dash voltar a false.
                    if (CrimsonTeleportState.scorchingDashTeleport) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScorchingDash);
                        /// Esse if do player estar perto associado as condições em cada idea de if é para diminuir a
                        /// chance do boss usar essa atk duas vezes em sequência, não é garantido mas aumenta a chance do comportamento sendo diferente.
                    } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 2f) {
                        if (bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                        }
                    } else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) > 2f && 
                                GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCrimson.transform.position.x) <= 3.5f) {
                        if (randomFactor <= 60 && bossCrimson.CheckFireFromAboveCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                        } else if (randomFactor > 40 && bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else if (bossCrimson.CrimsonCurrentHealthState != 0 && randomFactor <= 50) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkHellsFountain);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                        }
                    } else {
                        if (randomFactor <= 80 && bossCrimson.CheckFireFromAboveCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkFireFromAbove);
                        } else if (randomFactor > 60 && bossCrimson.CheckCrimsonCometCooldown()) {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkCrimsonComet);
                        } else {
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkVengefulFlame);
                        }
                    }

                    if (!isExitingState) {
                        Randomize();
                    }
                } else {
                    /// Bool não pode ser true em duas instancias em teoria, por isso não é um if, else.
                    if (randomFactor > 50 && bossCrimson.CheckScorchingDashCooldown() && !BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget) {
                        CrimsonTeleportState.scorchingDashTeleport = true; /// Na função de teleport isso faz o DASH ocorrer.
                    } else if (randomFactor <= 50 && bossCrimson.CheckScrollingPillarsCooldown()) {
                        bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkScrollingPillars);
                    }

                    if (!isExitingState) {
                        if (!CrimsonTeleportState.scorchingDashTeleport && bossCrimson.CheckTeleportExplosionCooldown()) {
                            bossCrimson.Anim.SetBool("teleportExplosion", true);
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonAtkTeleportExplosion);
                        } else {
                            bossCrimson.Anim.SetBool("teleportExplosion", false);
                            bossCrimsonSM.ChangeState(bossCrimson.CrimsonTeleportState);
                        }
                    }
                }
            }
        }
    }

    #region States Methods
    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
    }
    #endregion

    /// <summary>
    /// Returns a point on the arena floor on a random side of the boss. Each Vector2 in
    /// possibleDirections holds a min and max x range, not a position.
    /// </summary>
    public Vector2 UpdateTeleportTargetPosition() {
        possibleDirections.Clear();

        /// Bosses tradicionais seriam a repetição do código entre os dois IF, 40 linhas vs os atuais 9
        /// Nota-se que POSSÍVELMENTE é melhor utilizar a forma atual apenas por performance: valor1 < valor2, por isso não é feito o infer da probabilidade.
        Vector2 left = new Vector2(bossCrimsonData.crimsonArenaMinWidthForBossMovement, bossCrimson.transform.position.x - bossCrimsonData.teleportMinDistanceToHappen);
        if (left.x <= left.y) {
            possibleDirections.Add(left);
        }

        // Right range: starts twice teleportMinDistanceToHappen right of the boss. With x = 5,
        // distance 2, arena 0 to 12, the left range is 0 to 3 and the right range is 9 to 12.
        Vector2 right = new Vector2(bossCrimson.transform.position.x + bossCrimsonData.teleportMinDistanceToHappen + bossCrimsonData.teleportMinDistanceToHappen, bossCrimsonData.crimsonArenaMaxWidthForBossMovement);
        if (right.x <= right.y) {
            possibleDirections.Add(right);
        }

        // At least one range must be non-empty. With an empty list, Random.Range(0, 0) gives 0 and
        // the indexer throws. With two ranges each side has a 50 percent chance, whatever its
        // width.
        Vector2 finalDirection = possibleDirections[Random.Range(0, possibleDirections.Count)];
        // The float Random.Range includes both ends, so the boss can land exactly on a range edge.
        return new Vector2(Random.Range(finalDirection.x, finalDirection.y), bossCrimsonData.crimsonArenaFloorHeight);
    }

    /// <summary>
    /// Pega a data de gameobject nesse script, instancia eles, roda os scripts de mudarem os gameobjects, associa uma das coordenadas.
    /// </summary>
    private void SummonFirePillars() {
        float correctPositionX;
        // Only the first entry of the target list is used. The list must not be empty when the
        // pillar fires.
        Rigidbody2D targetRigidBody = GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<Rigidbody2D>();
        // The pillar leads the target only when its horizontal speed is above 1. Slower or missing
        // rigidbodies aim at the current x.
        if (targetRigidBody != null && Mathf.Abs(targetRigidBody.velocity.x) > 1f) {
            // For example, a target at x = 4 moving right with a lead distance of 1.5 aims at 5.5
            // before clamping.
            correctPositionX = targetRigidBody.velocity.x > 0 ? bossCrimsonData.crimsonCometTargetAheadDistanceX : -bossCrimsonData.crimsonCometTargetAheadDistanceX;
        } else {
            correctPositionX = 0f;
        }
        // The x is clamped to the pillar limits, so a lead near a wall still lands inside the
        // arena. The height is fixed by the data.
        Vector2 targetPosition = new Vector2(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + correctPositionX, bossCrimsonData.firePillarMinX, bossCrimsonData.firePillarMaxX), bossCrimsonData.firePillarHeight);
        // The static modifier is set before the pooled object is activated, so the activated
        // projectile can read it as a fire pillar.
        BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
        // Aproveitei basic projectile prefab pois a mecanica é praticamente a mesma.
        bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPosition, Quaternion.Euler(0f, bossCrimson.transform.eulerAngles.y, 0f));
    }

    private void Randomize() {
        /// Cada Else guarda uma chance de, ou não ter o estado, ou de se tornar um loop sem fim.
        randomFactor = Random.Range(1, 101);
    }
}
