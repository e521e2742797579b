using Assets.Scripts.General;

/// <summary>
/// The king-of-the-hill area spawned on the map; it becomes the map's current hill.
/// </summary>
public class HillBehaviour : Photon.MonoBehaviour
{
    private void Awake()
    {
        MapManager.Instance.Hill = this;
    }
}
