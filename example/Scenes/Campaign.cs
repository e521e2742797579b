using Assets.Scripts.General;
using Assets.Scripts.Networking;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The root objects of the Campaign scene; with no level chosen in the menu, the first, offline, as the menu writes it.</summary>
    public static void Campaign()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Selected Map")))
        {
            PlayerPrefs.SetString("Selected Map", "Campaign-A-Level-01");
            PlayerPrefs.SetString("OfflineMode", "True");
        }

        Object.Instantiate(Resources.Load<GameObject>("Camera")).name = "Camera0";
        var manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<TeamManager>();
        manager.AddComponent<PhotonView>().viewID = 1;
        manager.AddComponent<CampaignMatchManager>();
        manager.AddComponent<MatchNetworkData>();
        new GameObject("ConnectAndSpawn").AddComponent<ConnectAndSpawn>();
    }
}
