using System;
using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Base of the tests that run the game on the engine stand-in: a fresh engine for each test.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>
    /// The Level scene with camera 0 and fresh managers, teams A (map team One) and B (Two), and no map.
    /// </summary>
    protected static void LevelManagers()
    {
        Engine.LoadScene("Level");
        MapManager.Instance.Destroy();
        CameraManager.Instance.Destroy();
        CameraRig0();
        var managers = new GameObject("GameManager");
        managers.AddComponent<GameManager>();
        managers.AddComponent<TeamManager>().SelectedTeams = new List<TeamData>
        {
            new TeamData(Teams.A) { MapTeam = MapTeams.One }, new TeamData(Teams.B) { MapTeam = MapTeams.Two }
        };
    }

    /// <summary>
    /// What bots need of the Level scene: LevelManagers, a spawn point a map team (One, Two, ...) at
    /// the given x, a map without objects and an offline room.
    /// </summary>
    protected static void SpawnArena(params float[] spawnX)
    {
        LevelManagers();
        for (var team = 0; team < spawnX.Length; team++)
        {
            var spawn = new GameObject("SpawnPoint") { tag = "SpawnPoint" };
            spawn.AddComponent<FlagInfo>().MapTeam = (MapTeams)team;
            spawn.transform.position = new Vector3(spawnX[team], 0f, 0f);
        }

        GameManager.Instance.SelectedMap = new MapData();
        MapManager.Instance.LoadMapPeripherals();
        MapManager.Instance.DivideSpawnPoints();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom(null, true, true, 8, null, null);
    }

    /// <summary>
    /// The Menu as the example builds it, for a moment: on the PC the start has the Steam client up and the
    /// menu loads the platform stats.
    /// </summary>
    protected static void MenuSignedIn()
    {
        Scenes.Register();
        Engine.LoadScene("Menu");
        Engine.Run(0.1f);
    }

    /// <summary>Camera 0's rig from the prefab, its main camera tagged as the scenes have it.</summary>
    protected static void CameraRig0()
    {
        var rig = Object.Instantiate(Resources.Load<GameObject>("Camera"));
        rig.name = "Camera0";
        rig.transform.Find("Main Camera").tag = "MainCamera";
    }

    /// <summary>
    /// Registers and loads a match scene with the root objects the example builds, T its match manager.
    /// </summary>
    protected static T LoadMatchScene<T>(string scene) where T : MatchManagerBase
    {
        Engine.RegisterScene(scene, Scenes.MatchScene<T>);
        Engine.LoadScene(scene);
        return (T)GameManager.Instance.MatchManager;
    }
}
