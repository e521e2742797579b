using Assets.Scripts.General;
using Assets.Scripts.Networking;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>The scenes the game loads, each a builder of its root objects (one file a scene).</summary>
public static partial class Scenes
{
    /// <summary>Registers the scenes; on the PC platforms the host also starts the Steam client, as a PC player has it up.</summary>
    public static void Register()
    {
        var pc = new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer, RuntimePlatform.WindowsEditor, RuntimePlatform.OSXEditor, RuntimePlatform.LinuxPlayer };
        if (pc.Contains(Application.platform))
            Steam.Start(1, "Player");
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Level", Level);
        Engine.RegisterScene("Campaign", Campaign);
        Engine.RegisterScene("Survival", Survival);
    }

    /// <summary>
    /// The root objects of a match scene: the player's camera rig, the managers with the scene's match
    /// manager, its view and the team scores' sync, ConnectAndSpawn and the ControllerManager.
    /// </summary>
    public static void MatchScene<T>() where T : MatchManagerBase
    {
        var rig = Object.Instantiate(Resources.Load<GameObject>("Camera"));
        rig.name = "Camera0";
        rig.transform.Find("Main Camera").tag = "MainCamera";
        var manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<TeamManager>();
        manager.AddComponent<PhotonView>().viewID = 1;
        manager.AddComponent<T>();
        manager.AddComponent<MatchNetworkData>();
        new GameObject("ConnectAndSpawn").AddComponent<ConnectAndSpawn>();
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
    }
}
