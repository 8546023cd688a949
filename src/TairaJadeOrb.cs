/*
 * Controls one jade orb for two boss attacks. AdjustOrbPosition moves it under the rotating parent
 * and tweens it to an even slot on a circle; GoUp detaches it, raises it off screen and then
 * spawns a comet near the first target; ProjectileAttack plays the anticipation and, after a
 * delay, fires a projectile aimed at that target. Each attack replaces the orb's single sound
 * instance, and ReturnToPool releases it and kills any pending rise before handing the orb back to
 * the boss.
 */
using UnityEngine;
using DG.Tweening;

public class TairaJadeOrb : MonoBehaviour
{

    [SerializeField] GameObject antecipationParticlesObj;

    private TairaBossScript tairaBoss;
    private Tween jadeOrbTween;

    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    public void AdjustOrbPosition()
    {
        //Set parent to Rotating Parent
        transform.parent = tairaBoss.JadeRotatingObjParent.transform;

        for (int i = 0; i < tairaBoss.jadeOrbs.Count; i++)
        {
            if (tairaBoss.jadeOrbs[i] == this)
            {
                //Calc angle to multiply by distanceFromParent and set it's position on that direction
                float _angleRad = (tairaBoss.tairaData.jadeOrbBaseAngle + (360f / tairaBoss.jadeOrbs.Count) * i) * Mathf.Deg2Rad;
                Vector2 _finalPos = new Vector2(tairaBoss.tairaData.jadeOrbDistanceFromParent * Mathf.Cos(_angleRad), tairaBoss.tairaData.jadeOrbDistanceFromParent * Mathf.Sin(_angleRad));
                transform.DOLocalMove(_finalPos, tairaBoss.tairaData.jadeOrbSpawnTweenDuration).SetEase(Ease.OutBack).OnComplete(() =>
                {

                });
            }
        }
    }

    //Called on tweener declared on TairaBossScript - Timed Events
    public void GoUp()
    {
        if (loopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
        }

        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_ascend);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();

        //Unparent parent
        transform.parent = null;

        //Go Up
        jadeOrbTween = transform.DOMoveY(tairaBoss.tairaData.jadeOrbOutOfScreenHeight, tairaBoss.tairaData.jadeCometOrbGoUpTime).SetEase(Ease.InBack).OnComplete(() =>
        {
            jadeOrbTween = null;
            //Spawn Comet with Random from previos TargetPos
            float _distance = Random.Range(-tairaBoss.tairaData.jadeCometMaxRandomDistanceX, tairaBoss.tairaData.jadeCometMaxRandomDistanceX);
            Vector2 _pos = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].transform.position.x + _distance, tairaBoss.tairaData.jadeOrbOutOfScreenHeight);

            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.jadeCometObj, _pos, Quaternion.Euler(0, 0, 0));
        });
    }

    public void ProjectileAttack()
    {
        if (loopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
        }

        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_projectile_antecipation);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();
        antecipationParticlesObj.SetActive(true);
        // Invoke finds SpawnProjectile by name after jadeProjectileAfterAntecipation seconds.
        Invoke("SpawnProjectile", tairaBoss.tairaData.jadeProjectileAfterAntecipation);
    }

    private void SpawnProjectile()
    {
        Vector2 _thisPos = new Vector2(transform.position.x, transform.position.y);

        float _distYPlayerWithBoss = GameMaster.CurrentTargetForEnemiesList[0].position.y - _thisPos.y;
        float _distXPlayerWithBoss = GameMaster.CurrentTargetForEnemiesList[0].position.x - _thisPos.x;
        // A target 3 right and 3 up gives 45 degrees, so the spawned rotation points the object's
        // local right axis, which TairaJadeProjectile moves along, at the target.
        float _angle = Mathf.Atan2(_distYPlayerWithBoss, _distXPlayerWithBoss);
        
        tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.jadeProjectileObj, transform.position, Quaternion.Euler(0, 0, _angle * Mathf.Rad2Deg));
    }

    public void ReturnToPool()
    {
        if (tairaBoss != null && gameObject != null)
        {
            if (loopSound.isValid())
            {
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
            }
            if (jadeOrbTween != null)
            {
                // Kill without completing skips OnComplete, so an orb returned mid-rise spawns no
                // comet.
                jadeOrbTween.Kill();
            }
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
