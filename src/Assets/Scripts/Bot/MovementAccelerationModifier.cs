using Assets.Scripts.Enumerations;

namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Movement used while an acceleration malfunction is active: it takes the place of the bot's
    /// movement with the acceleration doubled (positive) or halved (negative), until it stops.
    /// </summary>
    public class MovementAccelerationModifier : MovementNormal
    {
        public MovementAccelerationModifier()
        {
            CanBePositive = true;
            CanBeNegative = true;
            MalfunctionAnnouncement = "engine malfunction";
            MalfunctionText = "ENGINE MALFUNCTION";
        }

        public override void Start()
        {
            Properties.Acceleration *= Polarity == Polarities.Positive ? 2f : 0.5f;
            Owner.Bot.Properties.Movement = this;
        }

        public override void Stop()
        {
            Owner.Bot.Properties.Movement = Owner.Bot.OriginalProperties.Movement;
        }
    }
}
