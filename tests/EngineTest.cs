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
        var rig = Object.Instantiate(Resources.Load<GameObject>("Camera"));
        rig.name = "Camera0";
        rig.transform.Find("Main Camera").tag = "MainCamera";
        var managers = new GameObject("GameManager");
        managers.AddComponent<GameManager>();
        managers.AddComponent<TeamManager>().SelectedTeams = new List<TeamData>
        {
            new TeamData(Teams.A) { MapTeam = MapTeams.One }, new TeamData(Teams.B) { MapTeam = MapTeams.Two }
        };
    }
}
