namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Status (health) part.
    /// </summary>
    public class StatusNormal : PlayableObject<StatusProperties>
    {
        /// <summary>
        /// Applies damage from the given view id; a negative amount heals.
        /// </summary>
        public void TakeDamage(float damage, int photonViewId)
        {
        }

        /// <summary>
        /// Kills the bot by drowning.
        /// </summary>
        public void Splash()
        {
        }

        /// <summary>
        /// Starts a malfunction on the bot.
        /// </summary>
        public void Malfunction()
        {
        }
    }
}
