/// <summary>
/// Holds the shake phases that Brown's attacks pass to GameMaster.QueueShakeCamera as the shake
/// priority.
/// </summary>
public class CameraShakeController
{
    /// <summary>
    /// Int constants, because the callers pass them where QueueShakeCamera takes its int priority.
    /// </summary>
    public static class ShakeTween
    {
        public const int StartsInThephase = 0;
        public const int EndsInThephase = 1;
        public const int StartsAndEndsInThephase = 2;
    }
}
