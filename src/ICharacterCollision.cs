/// <summary>
/// A body that pushes the player away on contact, unless IgnoreCollision is true.
/// </summary>
public interface ICharacterCollision
{
    bool IgnoreCollision { get; set; }
}
