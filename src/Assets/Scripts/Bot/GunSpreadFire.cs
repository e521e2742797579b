using Assets.Scripts.Enumerations;

namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Gun that fires a spread of three shots, 10 degrees apart.
    /// </summary>
    public class GunSpreadFire : GunNormal
    {
        public GunSpreadFire()
        {
            CanBePositive = true;
            MalfunctionAnnouncement = "spread fire";
            MalfunctionText = "SPREAD FIRE";
        }

        public override void Fire(Teams team)
        {
            for (int angle = -10; angle <= 10; angle += 10)
            {
                Shoot(angle, team, false);
            }
        }
    }
}
