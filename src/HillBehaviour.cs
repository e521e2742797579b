/// <summary>
/// The king-of-the-hill area spawned on the map.
/// </summary>
public class HillBehaviour : Photon.MonoBehaviour
{
}
