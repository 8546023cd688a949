/*
 * Holds inspector references to a spider and a ground collider.
 */
using UnityEngine;

public class BossGreenSpiderGroundColliderScript : MonoBehaviour
{
    [SerializeField] private BossGreenSpider bossGreenSpider;
    [SerializeField] private Collider2D groundCollider;
}
