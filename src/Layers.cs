/// <summary>
/// Layer numbers of the player's objects, compared with gameObject.layer. The hurtbox is the
/// "Hittable" layer 10 that enemy hitboxes test; no code names the two attack layers, so they take
/// free numbers.
/// </summary>
public enum Layers
{
    PlayerHurtbox = 10,
    PlayerDashAttack = 22,
    PlayerProjectile = 23
}
