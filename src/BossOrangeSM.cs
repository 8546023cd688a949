/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossOrangeSM
{
    public BossOrangeState CurrentState { get; private set; }

    public void Initialize(BossOrangeState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossOrangeState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }
}
