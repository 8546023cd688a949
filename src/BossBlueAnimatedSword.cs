/*
 * An empty component; Start and Update have no behavior.
 */
using UnityEngine;

public class BossBlueAnimatedSword : MonoBehaviour {
    
    void Start() {
        
    }

    void Update() {
        
    }
}
