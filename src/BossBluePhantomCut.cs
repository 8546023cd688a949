using UnityEngine;

public class BossBluePhantomCut : MonoBehaviour {

    // Making a check to avoid damaging the player with more than one hit if it is in multiplayer
    public static bool alreadyDamagedPlayer;
    private BossBlue bossBlue;
    private void Awake() {
        bossBlue = FindObjectOfType<BossBlue>();
    }


    public void ApplyMarkDamage() {
        // After the first damaging cut no later cut damages the player until a new sequence
        // starts.
        if (!alreadyDamagedPlayer) {
            GameMaster.playerStaticRef.TakeHit(bossBlue.bossBlueData.phantomCutsMarkDamage, 0, HitEffectsScript.HitEffect.None, null);
            if (GameMaster.playerStaticRef.HasTakenDamage) {
                alreadyDamagedPlayer = true;
            }
        }
    }

    public void DetachFromParent() {
        transform.parent = null;
    }

    public void ReturnToPool() {
        bossBlue.ReturnObjectToPool(this.gameObject);
    }
}
