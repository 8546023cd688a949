/*
 * Central shots attack driven by a step counter over action triggers. The boss hides off screen,
 * with a random flip, and reappears at the fixed central position. It then spawns one arrow per
 * angle in the chosen variation list, followed by matching trails. Each further trigger grows the
 * arrows that are waiting and fires the first one. Once the list is empty, the next trigger jumps
 * the boss onto platform height, and landing ends the skill.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BossCyanAttack3 : BossCyanState
{
    int counter;
    int secondaryCounter;
    /// <summary>
    /// Chosen at random (0 or 1) in Enter; it picks the angle list and is also passed to the
    /// animator.
    /// </summary>
    int attackVariation;
    GameObject reference;


    /// <summary>
    /// Arrows waiting to fire, in spawn order; arrows leave this list only in step 4.
    /// </summary>
    List<CyanCentralShotsArrowPrefabScript> centralShotPrefabs = new List<CyanCentralShotsArrowPrefabScript>();

    public BossCyanAttack3(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            //Object Off / Teleport
            bossCyan.SetNewPosition(bossCyanData.outOfScreenPosition.x, bossCyanData.outOfScreenPosition.y);

            // A coin toss flips the boss while it is hidden, so it reappears facing either side.
            if (Random.Range(0, 2) == 1)
            {
                bossCyan.Flip();
            }

            counter++;
        }
        else if(counter == 1)
        {
            //Object On / Teleport

            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanAppear, bossCyan.transform.position);
            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);
            
            bossCyan.SetNewPosition(bossCyanData.centralShotsPosition.x, bossCyanData.centralShotsPosition.y);

            // Resets the index used to read the angle list in step 2.
            secondaryCounter = 0;

            counter++;
        }
        else if (counter == 2)
        {         
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBowDraw, bossCyan.transform.position);

            //Instanciar VFX
            CyanVfxObjScript.cyanVfxState = 3;

            Vector3 vfxOffset = new Vector3(bossCyan.aux.position.x + bossCyanData.centralShotsVfxOffsets.x * bossCyan.FacingDirection, bossCyan.aux.position.y + bossCyanData.centralShotsVfxOffsets.y, 0);
            bossCyan.ActivateObjectFromPool(bossCyanData.cyanVfxObj, vfxOffset, Quaternion.Euler(0, 0, 0));
            
            
            //Instanciar shots com base no array de direções
            if (attackVariation == 0)
            {
                // secondaryCounter starts at 0, so it matches i and reads every angle once; each
                // arrow keeps the boss's y rotation.
                for (int i = 0; i < bossCyanData.variation0Angles.Count; i++)
                {
                    reference = bossCyan.ActivateObjectFromPool(bossCyanData.centralShotsArrowPrefab, bossCyan.aux.transform.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, bossCyanData.variation0Angles[secondaryCounter]));
                    centralShotPrefabs.Add(reference.GetComponent<CyanCentralShotsArrowPrefabScript>());

                    secondaryCounter++;
                }
            }
            else
            {
                for (int i = 0; i < bossCyanData.variation1Angles.Count; i++)
                {
                    reference = bossCyan.ActivateObjectFromPool(bossCyanData.centralShotsArrowPrefab, bossCyan.aux.transform.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, bossCyanData.variation1Angles[secondaryCounter]));
                    centralShotPrefabs.Add(reference.GetComponent<CyanCentralShotsArrowPrefabScript>());

                    secondaryCounter++;
                }
            }

            counter++;
        }
        else if (counter == 3)
        {
            //Trails

            InstantiateTrails();

            counter++;
        }
        else if(counter == 4)
        {
            //Tiros
            for (int i = 1; i < centralShotPrefabs.Count; i++)
            {
                // Starts at 1, so the arrow about to fire is skipped and only the arrows still
                // waiting grow.
                centralShotPrefabs[i].AnimTriggerGrow();                
            }

            if (centralShotPrefabs[0] != null)
            {
                
                //Instanciar VFX
                CyanVfxObjScript.cyanVfxState = 4;

                Vector3 vfxOffset = new Vector3(bossCyan.aux.position.x + bossCyanData.centralShotsVfxOffsets.x * bossCyan.FacingDirection, bossCyan.aux.position.y + bossCyanData.centralShotsVfxOffsets.y, 0);
                bossCyan.ActivateObjectFromPool(bossCyanData.cyanVfxObj, vfxOffset, Quaternion.Euler(0, 0, 0));
                
                
                CyanCentralShotsArrowPrefabScript refer = centralShotPrefabs[0];

                refer.AnimTriggerShoot();
                // One arrow fires per trigger. Example: with three angles, this step runs three
                // times; the counter advances only when the list empties, and the next trigger
                // jumps.
                centralShotPrefabs.Remove(refer);

                if(centralShotPrefabs.Count <= 0)
                {
                    counter++;
                }
            }            
        }
        else 
        {
            //Movimento

            bossCyan.Anim.SetBool("isMoving", true);
            bossCyan.BossCyanHubState.SetIsMovingToTrue();
                
            //Variaveis para o pulo
            float yPosition = bossCyanData.cyanPlatformsHeight ;
            // Unlike BossCyanAttack1, this jump has a fixed distance and duration and always aims
            // at platform height.
            float initialJumpDistance = bossCyanData.verticalShotAfterJumpDistance * bossCyanData.centralShotsJumpLengthMultiplier;
            float jumpDuration = bossCyanData.verticalShotAfterJumpDuration;

            //Direção de pulo baseada na posição relativa ao jogador
            float jumpDirection = -1;
            // Jumps to the right (+1) when the boss is at or right of the player's virtual
            // position; otherwise it jumps to the left.
            if (bossCyan.transform.position.x >= bossCyan.Player.playerPositionVirtual.position.x)
            {
                jumpDirection = 1;
            }

            // Flips only when the facing value equals the jump direction.
            if (jumpDirection == bossCyan.FacingDirection)
            {
                bossCyan.Flip();
            }

            //Altura do salto
            float jumpHeight = Mathf.Clamp(bossCyan.transform.position.y - yPosition, 0, 100) / bossCyanData.cyanJumpPowerVariationsDivider + bossCyanData.cyanJumpHeight;

            //Duração do salto baseada na diferença entre alturas
            jumpDuration *= (1 + (Mathf.Abs(bossCyan.transform.position.y - yPosition) / initialJumpDistance) * bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier);

            //Controi o Vector do Pulo
            Vector3 jumpPosition = new Vector3(bossCyan.transform.position.x + initialJumpDistance * jumpDirection, yPosition, bossCyan.transform.position.z);

            //Som da antecipacao do pulo
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanJump, bossCyan.transform.position);
            //Garante que não há trigger de landing
            bossCyan.Anim.ResetTrigger("landing");

            //Executa o pulo
            bossCyan.KillCurrentTweenIfNotNull();
            // Arc height gets a bonus only when the boss starts above platform height, and
            // duration grows with the height gap. The tween waits for the anticipation delay, and
            // its completion ends the skill.
            bossCyan.CurrentTween = bossCyan.gameObject.transform.DOJump(jumpPosition, jumpHeight, 1, jumpDuration, false).SetDelay(bossCyanData.cyanJumpAntecipationDuration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                bossCyan.SetBossLayerToEnemy();

                //Altera a animação para de Jump para Land
                bossCyan.Anim.SetTrigger("landing");
                bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);
                //Termina o Skill
                isSkillDone = true;
                isAnimationFinished = true;

                //Força a Plataforma ficar ativa e setar boss como upperLevel
                bossCyan.PlatformsAreActive(true);
                // Landing always counts as the upper level here, because the target y is always
                // the platform height.
                bossCyan.BossOnUpperLevel = true;

                bossCyan.CurrentTween = null;


            });
        }
    }

    private void InstantiateTrails()
    {
        if (attackVariation == 0)
        {
            //Instancia baseado no array de angulos                                               
            for (int i = 0; i < bossCyanData.variation0Angles.Count; i++)
            {
                // The trails use the same angles as the arrows but have no y rotation.
                bossCyan.ActivateObjectFromPool(bossCyanData.arrowTrailPrefab, bossCyan.aux.transform.position, Quaternion.Euler(0, 0, bossCyanData.variation0Angles[i]));
            }
        }
        else
        {
            for (int i = 0; i < bossCyanData.variation1Angles.Count; i++)
            {
                bossCyan.ActivateObjectFromPool(bossCyanData.arrowTrailPrefab, bossCyan.aux.transform.position, Quaternion.Euler(0, 0, bossCyanData.variation1Angles[i]));
            }
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        // Random.Range with int bounds excludes the upper bound, so the value is 0 or 1.
        attackVariation = Random.Range(0, 2);
        bossCyan.Anim.SetInteger("centralShotsModifier", attackVariation);

        counter = 0;
        bossCyan.BossCurrentDamage = 1;

        // Zero gravity keeps the boss at each teleported position; Exit restores it.
        bossCyan.RB.gravityScale = 0;

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanCentralShots_Disappear, bossCyan.transform.position);
        

        
    }

    public override void Exit()
    {
        base.Exit();
        // The cooldown is measured from the moment the state is left.
        bossCyan.CentralShotsCooldownStartTime = Time.time;
        bossCyan.ResetGravity();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

}
