namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Gun that fires a spread.
    /// </summary>
    public class GunSpreadFire : GunNormal
    {
    }
}
