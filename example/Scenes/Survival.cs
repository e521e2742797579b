using Assets.Scripts.General;
using Assets.Scripts.Networking;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The root objects of the Survival scene.</summary>
    public static void Survival()
    {
        Object.Instantiate(Resources.Load<GameObject>("Camera")).name = "Camera0";
        var manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<TeamManager>();
        manager.AddComponent<PhotonView>().viewID = 1;
        manager.AddComponent<SurvivalMatchManager>();
        manager.AddComponent<MatchNetworkData>();
        new GameObject("ConnectAndSpawn").AddComponent<ConnectAndSpawn>();
    }
}
