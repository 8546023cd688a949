/*
 * A pooled dash effect that holds a black particle object and an animator. Each enable stores the
 * object in a static field, so SetDashObjTrigger fires the trigger on the most recently enabled
 * instance.
 */
using UnityEngine;
using DG.Tweening;

public class YellowDashObjScript : MonoBehaviour
{
    #region Variables
    //animation
    [SerializeField] Animator anim;

    [SerializeField] GameObject blackParticlesObj;

    //pool
    BossYellow bossYellow;

    public static YellowDashObjScript yellowDashObjInstance;

    #endregion

    #region Project Methods

    //animation
    public static void SetDashObjTrigger()
    {
        // An instance must have been enabled before this is called, since the static field is read
        // without a check.
        yellowDashObjInstance.anim.SetTrigger("trigger");       
    }
    #endregion

    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>(); 
    }

    private void OnEnable()
    {
        yellowDashObjInstance = this;
        blackParticlesObj.SetActive(true);        
    }

    //pool
    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossYellow != null) 
        {
            bossYellow.gameObjectPoolBossYellow.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public void DisableBlackParticles()
    {
        blackParticlesObj.SetActive(false);
    }
}
