/*
 * Stages a hub scene with the characters Blue and Jade and a window cover, according to saved
 * progress. OnEnable restores the cover from the saved game data and shows the table, Blue and
 * Jade according to which of them appear in DataSingleton.defeatedKamiList. An upward basic attack
 * on the closed cover opens it, saves that it was opened, and after a delay turns on a comment
 * trigger. PlayerOnCommentTrigger then picks a commentary key from the same defeated list and
 * hides the trigger again.
 */
using System;
using FMODUnity;
using UnityEngine;

public class BlueAndJadeHubScript : MonoBehaviour, IDamageable
{
    [SerializeField] private GameObject gameTable;
    [SerializeField] private Animator blueAnim;
    [SerializeField] private Animator jadeAnim;
    [SerializeField] private Animator coverAnim;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D coverHurtbox;
    [SerializeField] private EventReference soundOpenWindow;
    [SerializeField] private GameObject uniqueCommentTrigger;
    [SerializeField] private float jadePlayingPosZ = 0.2f;
    [SerializeField] private float jadeAlonePosZ = 0.4f;
    [SerializeField] private float delayToActivateCommentTrigger = 1f;
    /// <summary>
    /// Set in OnEnable from whether the saved key exists, and set true by TakeHit; nothing in this
    /// class sets it back to false.
    /// </summary>
    private bool coverIsOpen;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Only Basic_Attack hits on a closed cover count; any other hit effect, or any hit once
        // open, does nothing, and HasTakenHit is left unchanged.
        if (coverIsOpen == false && hitEffect == HitEffectsScript.HitEffect.Basic_Attack)
        {
            // The player's current combo must be an up or air-up attack, so a plain forward swing
            // leaves the cover shut.
            if (GameMaster.playerStaticRef.CurrentBasicCombo == Player.PlayerBasicAttackModifier.up ||
                GameMaster.playerStaticRef.CurrentBasicCombo == Player.PlayerBasicAttackModifier.air_up)
            {
                hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, coverHurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
                coverIsOpen = true;
                coverAnim.SetBool("open", coverIsOpen);
                // Only the presence of this key is checked when the scene is enabled again; the
                // "1" value itself is never read here.
                GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["coverWasOpened"] = "1";
                // Turning the hurtbox off stops any further hits on the open cover.
                coverHurtbox.enabled = false;
                HasTakenHit = true;
                AudioSingletonScript.Instance.PlayOneShot(soundOpenWindow, transform.position);
                // Invoke takes the method name as a string, so renaming SetCommentTriggerActive
                // would silently stop the trigger from appearing.
                Invoke("SetCommentTriggerActive", delayToActivateCommentTrigger);
            }
        }
    }

    void SetCommentTriggerActive()
    {
        uniqueCommentTrigger.SetActive(true);
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so coverIsOpen already holds the saved state and
        // the trigger shows on load only if the cover was opened earlier.
        uniqueCommentTrigger.SetActive(coverIsOpen);
    }

    private void OnEnable()
    {
        coverIsOpen = GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("coverWasOpened");
        coverHurtbox.enabled = !coverIsOpen;
        coverAnim.SetBool("open", coverIsOpen);


        // Four cases: neither defeated shows the table with both playing; only Jade defeated shows
        // Blue alone; only Blue defeated shows Jade alone at the deeper z; both defeated shows
        // only the table.
        if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.BLUE) == false) //Player has not defeated Blue
        {
            if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.JADE) == false)
            {
                gameTable.SetActive(true);
                blueAnim.gameObject.SetActive(true);
                blueAnim.SetBool("alone", false);
                // Only z changes; x and y are kept, and the depth is set before the object is
                // activated.
                jadeAnim.gameObject.transform.position = new Vector3(jadeAnim.gameObject.transform.position.x, jadeAnim.gameObject.transform.position.y, jadePlayingPosZ);
                jadeAnim.gameObject.SetActive(true);
                jadeAnim.SetBool("alone", false);
            }
            else
            {
                gameTable.SetActive(false);
                blueAnim.gameObject.SetActive(true);
                blueAnim.SetBool("alone", true);
                jadeAnim.gameObject.SetActive(false);
            }
        }

        else
        {
            if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.JADE) == false)
            {
                gameTable.SetActive(false);
                jadeAnim.gameObject.transform.position = new Vector3(jadeAnim.gameObject.transform.position.x, jadeAnim.gameObject.transform.position.y, jadeAlonePosZ);
                jadeAnim.gameObject.SetActive(true);
                jadeAnim.SetBool("alone", true);
                blueAnim.gameObject.SetActive(false);
            }
            else
            {
                gameTable.SetActive(true);
                jadeAnim.gameObject.SetActive(false);
                blueAnim.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Chooses commentary from the defeated list. When both Blue and Jade are defeated, no branch
    /// matches and no commentary is given, but the trigger is still hidden.
    /// </summary>
    public void PlayerOnCommentTrigger()
    {
        if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.BLUE) == true && DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.JADE) == false) //Player has defeated only Blue
        {
            // The dialogue manager is looked up by type on every call, so one must exist in the
            // scene or this line throws.
            FindObjectOfType<KamiDialogueManagerScript>().SpecificCommentary("BLUE_UNIQUE_COUPLE");
        }
        else if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.JADE) == true && DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.BLUE) == false) //Player has defeated only Jade
        {
            FindObjectOfType<KamiDialogueManagerScript>().SpecificCommentary("JADE_UNIQUE_COUPLE");
        }
        else if (DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.JADE) == false && DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.BLUE) == false) //Player has not defeated either Jade or Blue. Only pink remains
        {
            FindObjectOfType<KamiDialogueManagerScript>().SpecificCommentary("PINK_UNIQUE_COUPLE");
        }
        uniqueCommentTrigger.SetActive(false);
    }
}
