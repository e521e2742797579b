// Stand-in for Steamworks.NET's SteamManager script (global namespace): Initialized is true once the host
// has started the Steam client (StandIn.Steam.Start); the first such query creates the kept "SteamManager"
// object, whose Update delivers the Steam callbacks once a frame.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;

    public static bool Initialized
    {
        get
        {
            if (!StandIn.Steam.Running) return false;
            if (_instance == null)
            {
                var go = new GameObject("SteamManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SteamManager>();
            }
            return true;
        }
    }

    private void Awake()
    {
        if (_instance == null) _instance = this;
    }

    private void Update()
    {
        if (_instance == this) StandIn.Steam.RunCallbacks();
    }
}
