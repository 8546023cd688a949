/// <summary>
/// Something the player can interact with while it is InputHandler.CurrentInteractive; the
/// interact input calls PerformInteraction on it.
/// </summary>
public interface IInteractive
{
    void PerformInteraction();
}
