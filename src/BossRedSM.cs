/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossRedSM
{
    public BossRedState CurrentState { get; private set; }

    public void Initialize(BossRedState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossRedState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }

    /// <summary>
    /// Used when the boss is disabled: the current state is left and cleared, so OnEnable can tell
    /// from a null CurrentState that the machine must be initialized again.
    /// </summary>
    public void DisableState()
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }
        CurrentState = null;
    }
}
