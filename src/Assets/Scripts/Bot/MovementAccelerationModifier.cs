namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Movement used while an acceleration modifier is active.
    /// </summary>
    public class MovementAccelerationModifier : MovementNormal
    {
    }
}
