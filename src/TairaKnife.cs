/*
 * Controls one knife of the boss's knife ring. OnEnable resets it under its holder, alternates its
 * sprite and aims it with a random offset; LateUpdate keeps turning it toward the first target
 * until Shoot, and Update plays the spawn flash on its own material or, after Fade, the opacity
 * curve. Shoot detaches the knife and tweens it straight to the first hit along its up axis;
 * during flight trigger contacts damage characters, and ground contact ends its damage and adds
 * shake and water particles. Deactivate puts it back under its holder and disables that holder.
 */
using UnityEngine;
using DG.Tweening;

public class TairaKnife : MonoBehaviour
{
    [SerializeField] TairaBossScript tairaBoss;
    [SerializeField] Collider2D thisCollider;
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] Transform aux;
    [SerializeField] ParticleSystem trailParticles;

    private Transform thisParent;
    private Vector3 currentTarget;
    private Vector2 directionVector;
    private bool shooted, newAttack, stuck, canDamage, isFading;
    private float curveTime;
    private Material mat;
    private float contactPointX, currentRandomAngle;

    /// <summary>
    /// Shared by all knives, so successive activations alternate between the first two sprites
    /// whichever knife is enabled.
    /// </summary>
    public static bool lastKnifeSpriteWasFirst;

    private void Awake()
    {
        thisParent = transform.parent;

        // The copy gives each knife its own flash value.
        mat = Instantiate(spriteRenderer.material);
        spriteRenderer.material = mat;
        mat.SetColor("_AddedColor", Color.white);
    }

    private void OnEnable()
    {
        //Random Angle Per Knife
        currentRandomAngle = Random.Range(-tairaBoss.tairaData.knivesMaxRandomAngleToTarget, tairaBoss.tairaData.knivesMaxRandomAngleToTarget);
        mat.SetFloat("_AddedColorFade", 0);

        //Spawn Vars
        curveTime = tairaBoss.tairaData.knivesSpawnFlashCurve.keys[tairaBoss.tairaData.knivesSpawnFlashCurve.keys.Length - 1].time;

        //Switch Sprite
        if (lastKnifeSpriteWasFirst)
        {
            spriteRenderer.sprite = tairaBoss.tairaData.knivesPossibleSprites[1];
        } else
        {
            spriteRenderer.sprite = tairaBoss.tairaData.knivesPossibleSprites[0];
        }
        //Toggle Sprite Choose Bool
        lastKnifeSpriteWasFirst = !lastKnifeSpriteWasFirst;

        //Reset Color
        spriteRenderer.color = Color.white;

        canDamage = false;
        stuck = false;
        newAttack = true;
        isFading = false;
        shooted = false;

        //Reset Transform
        transform.parent.localRotation = Quaternion.Euler(0, 0, 0);
        transform.localPosition = new Vector3(0, tairaBoss.tairaData.knivesOffsetFromCenter);
        Vector2 _directionVector = (Vector2)GameMaster.CurrentTargetForEnemiesList[0].position - (Vector2)transform.position;
        // A target straight above gives 90; with knivesDefaultAngle -90 and a random offset of 5
        // the knife starts at 5 degrees.
        float _targetAngle = Mathf.Atan2(_directionVector.y, _directionVector.x) * Mathf.Rad2Deg + tairaBoss.tairaData.knivesDefaultAngle + currentRandomAngle;

        //Start Rotate to Random Target
        transform.rotation = Quaternion.Euler(0, 0, _targetAngle);
    }

    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // When curveTime reaches zero the last value stays, so the flash or fade holds its end
            // state.
            if (curveTime > 0)
            {
                curveTime -= Time.deltaTime;

                if (isFading)
                {
                    spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, tairaBoss.tairaData.knivesFadeCurve.Evaluate(curveTime));
                } else
                {
                    mat.SetFloat("_AddedColorFade", tairaBoss.tairaData.knivesSpawnFlashCurve.Evaluate(curveTime));
                }
            }
        }
    }

    private void LateUpdate()
    {
        //Looking at target
        if (!shooted)
        {
            Vector2 _directionVector = (Vector2)(new Vector3(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + tairaBoss.tairaData.knivesFollowAddedHeight) - transform.position);

            // Skips turning when the knife sits on the aim point, where the direction has no
            // usable angle.
            if (_directionVector.sqrMagnitude < 0.000001f) 
            {
                return;
            }

            float _targetAngle = Mathf.Atan2(_directionVector.y, _directionVector.x) * Mathf.Rad2Deg + tairaBoss.tairaData.knivesDefaultAngle + currentRandomAngle;

            float _currentAngle = transform.eulerAngles.z;

            float _newAngle;

            //Svariate Velocity depending on spawning
            if (TairaKnivesParent.currentKnife != null && TairaKnivesParent.currentKnife == this)
            {
                // MoveTowardsAngle takes the shorter way round and moves at most speed × deltaTime
                // degrees; 180 per second over 0.02 s turns 3 degrees.
                _newAngle = Mathf.MoveTowardsAngle(_currentAngle, _targetAngle, tairaBoss.tairaData.knivesFollowSpeedDuringSpawn * Time.deltaTime);
            } else
            {
                _newAngle = Mathf.MoveTowardsAngle(_currentAngle, _targetAngle, tairaBoss.tairaData.knivesFollowSpeed * Time.deltaTime);
            }

            transform.rotation = Quaternion.Euler(0, 0, _newAngle);
        }


    }

    public void Antecipation()
    {
        mat.SetFloat("_AddedColorFade", 0);

        curveTime = tairaBoss.tairaData.knivesSpawnFlashCurve.keys[tairaBoss.tairaData.knivesSpawnFlashCurve.keys.Length - 1].time;
    }

    public void Shoot()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_knivesShootSound, transform.position);

        canDamage = true;

        shooted = true;
        transform.parent = null;

        // The flight ends at the first hit on knifeCollisionLayer within 99 units along up, and
        // its time scales with distance: 0.01 s per unit over 12 units takes 0.12 s.
        RaycastHit2D _hitInfo = Physics2D.Raycast(transform.position, transform.up, 99f, tairaBoss.tairaData.knifeCollisionLayer);

        Vector3 _hitPoint = _hitInfo.point;

        transform.DOMove(_hitPoint, tairaBoss.tairaData.knivesShootDurationPerDistance * Vector2.Distance(transform.position, _hitPoint)).SetEase(Ease.Linear).OnComplete(() =>
        {

        });
    }

    public void Fade()
    {
        trailParticles.Stop();

        isFading = true;
        curveTime = tairaBoss.tairaData.knivesFadeCurve.keys[tairaBoss.tairaData.knivesFadeCurve.keys.Length - 1].time;

        mat.SetFloat("_AddedColorFade", tairaBoss.tairaData.knivesSpawnFlashCurve.Evaluate(0));
    }

    //Called By Parent 
    public void Deactivate()
    {
        if (gameObject.activeInHierarchy)
        {
            transform.parent = thisParent;
            // The knife is re-parented first so the holder it returns to is the object switched
            // off, and its OnEnable runs again when that holder is re-enabled.
            transform.parent.gameObject.SetActive(false);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (canDamage)
        {
            IDamageable _hittableObject = collision.GetComponent<IDamageable>();

            // While canDamage holds, other damageables are hit on each stay frame; the player only
            // until a hit lands, since newAttack is set true only in OnEnable.
            if (_hittableObject != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.CompareTag("PlayerTag") || newAttack))
            {
                GameMaster.EnemyDownwardsHitOnPlayer = true;

                int dirToHit;

                if (transform.up.x >= 0)
                {
                    dirToHit = 1;
                }
                else
                {
                    dirToHit = -1;
                }
                _hittableObject.TakeHit(tairaBoss.tairaData.knivesDamage, dirToHit, HitEffectsScript.HitEffect.None, thisCollider);
                if (collision.gameObject.CompareTag("PlayerTag") && _hittableObject.HasTakenHit)
                {
                    newAttack = false;
                }

                // Returning keeps a character contact from being handled as ground in the same
                // call.
                return;
            }

            // The first ground contact ends damage and spawns the water particles once, at the
            // ground's closest x to aux and the configured height.
            if (!stuck && collision.CompareTag("GroundTag"))
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_knivesHitWaterSound, transform.position);

                canDamage = false;
                stuck = true;

                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.knivesScreenShakeIntensityAndDuration.x, tairaBoss.tairaData.knivesScreenShakeIntensityAndDuration.y, 1);

                contactPointX = collision.ClosestPoint(aux.position).x;

                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.knivesHitWaterParticlesObj, new Vector2(contactPointX, tairaBoss.tairaData.knivesHitWaterHeight), Quaternion.Euler(Vector3.zero));
            }
        }
    }
}
