/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossBrownSM
{
    public BossBrownState CurrentState { get; private set; }

    public void Initialize(BossBrownState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossBrownState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }
}
