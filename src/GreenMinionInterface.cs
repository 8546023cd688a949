using UnityEngine;

/// <summary>
/// What BossGreen needs from each minion it summons.
/// </summary>
public interface GreenMinionInterface
{
    BossGreen.GreenMinionType MinionType { get; set; }

    float ReturnDistanceFromTarget();
    Vector2 GetPosition();
    void SetLayerToPlayer();
    void SetLayerToMinions();
    void Buff();
    void Intro();
}
