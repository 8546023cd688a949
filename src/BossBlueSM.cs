/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossBlueSM
{
    public BossBlueState CurrentState { get; private set; }

    public void Initialize(BossBlueState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossBlueState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }
}
