/// <summary>
/// Holds the TakeHit directions of the attacks that hit the player.
/// </summary>
public class PlayerDamageObject
{
    /// <summary>
    /// A hit from the left pushes right (1), from the right pushes left (-1); 2 is a hit from
    /// above, which a raised shield blocks.
    /// </summary>
    public enum AttackDirection
    {
        hitFromRight = -1,
        hitFromLeft = 1,
        bothSides = 2
    }
}
