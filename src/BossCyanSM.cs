/// <summary>
/// State machine of the boss: holds the current state, and ChangeState runs the old state's Exit
/// before the new state's Enter.
/// </summary>
public class BossCyanSM
{
    public BossCyanState CurrentState { get; private set; }

    public void Initialize(BossCyanState startingState)
    {
        CurrentState = startingState;
        CurrentState.Enter();
    }

    public void ChangeState(BossCyanState newState)
    {
        CurrentState.Exit();
        CurrentState = newState;
        CurrentState.Enter();
    }
}
