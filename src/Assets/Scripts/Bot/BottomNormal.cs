namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Bot bottom (chassis) part.
    /// </summary>
    public class BottomNormal : PlayableObject<BottomProperties>
    {
        /// <summary>
        /// Shows the bottom's main sprite.
        /// </summary>
        public override void Fabricate()
        {
            Properties.SpriteComponent.Fabricate();
        }
    }
}
