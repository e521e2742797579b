namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Turret (weapon) part holding the guns.
    /// </summary>
    public class TurretNormal : PlayableObject<TurretProperties>
    {
        public void StartFiring()
        {
            Properties.IsFiring = true;
        }

        public void StopFiring()
        {
            Properties.IsFiring = false;
        }
    }
}
