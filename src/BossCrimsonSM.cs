/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossCrimsonSM
{
    public BossCrimsonState CurrentState { get; private set; }

    public void Initialize(BossCrimsonState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossCrimsonState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }
}
