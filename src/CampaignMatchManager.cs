/*
 * Runs a single campaign level. Awake reads the game type, selected map, offline flag and optional
 * offline tournament data from PlayerPrefs, and schedules SaveUserStats every 30 seconds. Each
 * frame, Update first makes sure the map is instantiated. Once enemy spawn points are known, it
 * checks every 3 seconds and turns spawn points near the first local player into turret bots.
 * GetNextRoundMatchData fixes a two-team campaign match on the stored map. EndCampaignLevel,
 * called locally or received as an RPC, shows the level result to each local player and records
 * progress through GetLevelCompleted, which maps the five level map names to the numbers 1 to 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Extensions;
using Assets.Scripts.MonoBehaviours.General;
using NodeCanvas.BehaviourTrees;
using UnityEngine;
using UnityEngine.UI;

public class CampaignMatchManager : MatchManagerBase {
    /// <summary>
    /// Time.time after which Update may next call SpawnEnemies. It starts at 0, so the first check
    /// runs on the first frame after _enemySpawns is set.
    /// </summary>
    private float _nextCheckSpawnTime;
    /// <summary>
    /// Spawn points of MapTeams.Two that have not been used yet. It is filled only on the master
    /// client and only outside the tutorial map. Each point is removed once a bot spawns there, so
    /// each point spawns at most one bot. While it is null, Update never spawns.
    /// </summary>
    private List<SpawnPointData> _enemySpawns;

    public override void Awake() {
        _randomizer = new System.Random();
        _fading = false;
        _hillMoveFading = false;

        // Backdating by CheckBotInterval makes the first bot-check interval count as already
        // elapsed.
        _timeOfLastAiPlayerCheck = UnityEngine.Time.time - Assets.Scripts.Settings.CheckBotInterval;
        _roundStartTime = PhotonNetwork.time;
        _lastHillMovedTime = UnityEngine.Time.time;

        // SaveUserStats is invoked by name, first after 30 seconds and then every 30 seconds.
        InvokeRepeating("SaveUserStats", 30, 30);
        SetDisconnectString(string.Empty);

        GameManager.Instance.LoadPlayerAreas();

        if (PlayerPrefs.HasKey("Game Type")) {
            _gameType = PlayerPrefs.GetString("Game Type");
            // A stored "Random" game type is kept as null rather than as a named type.
            if (_gameType == "Random")
                _gameType = null;
        }

        if (PlayerPrefs.HasKey("Selected Map")) _mapName = PlayerPrefs.GetString("Selected Map");

        if (PlayerPrefs.HasKey("OfflineMode")) {
            var mode = PlayerPrefs.GetString("OfflineMode").Trim();
            // On a parse failure TryParse sets _offlineMode to false, so a malformed value means
            // online.
            if (!string.IsNullOrEmpty(mode))
                bool.TryParse(mode, out _offlineMode);

            // handle offline tournament creation
            if (_offlineMode && _gameType == "Tournament" && PlayerPrefs.HasKey("TournamentData")) {
                var data = PlayerPrefs.GetString("TournamentData").Trim();
                // Tournament data is deserialized only in offline mode, for the "Tournament" game
                // type, with a non-empty stored string.
                if (!string.IsNullOrEmpty(data))
                    _tournamentData =
                        (TournamentData)Singleton<assets.Scripts.Helpers.SerializationHelper>.Instance.Deserialize(
                            data, typeof(TournamentData));
            }
        }
    }

    // Update is called once per frame
    public override void Update() {
        // After leaving has begun, no map setup or spawning runs.
        if (_willBeLeaving)
            return;

        if (!_mapInitialized) InitializeMap();

        // Spawning is checked every 3 seconds of game time, not every frame, and only on clients
        // where InitializeMap filled the spawn list.
        if (UnityEngine.Time.time > _nextCheckSpawnTime && _enemySpawns != null) {
            SpawnEnemies();
            _nextCheckSpawnTime = UnityEngine.Time.time + 3;
        }
    }

    /// <summary>
    /// Returns null when fewer than two teams are available, and in that case changes no shared
    /// state. Otherwise it overwrites the selected teams with team A on MapTeams.One and team D on
    /// MapTeams.Two, and sets the selected map and the game type on GameManager.
    /// </summary>
    public override MatchData GetNextRoundMatchData() {
        var gameModes = new GameTypes[] {GameTypes.Campaign};
        var mapInfo = new SimpleMapInfo {MaximumPlayers = 16, MaximumTeams = 2, AllowedGameTypes = gameModes};
        var mapData = new MapData {MapName = _mapName, MaximumTeams = 2, Info = mapInfo};

        if (TeamManager.Instance.AvailableTeams == null || TeamManager.Instance.AvailableTeams.Count < 2)
            return null;

        var td1 = new TeamData(Teams.A) {MapTeam = MapTeams.One};
        var td2 = new TeamData(Teams.D) {MapTeam = MapTeams.Two};
        TeamManager.Instance.SelectedTeams = new List<TeamData> {td1, td2};

        GameManager.Instance.SelectedMap = mapData;
        GameManager.Instance.SetGameType(GameTypes.Campaign);

        return new MatchData {
            MapData = mapData,
            GameType = GameTypes.Campaign,
            SelectedTeams = TeamManager.Instance.SelectedTeams,
            IsPrivate = false
        };
    }

    /// <summary>
    /// The body is empty, so room properties and startImmediately have no effect for campaign
    /// matches.
    /// </summary>
    public override void LoadRoundMatchData(ExitGames.Client.Photon.Hashtable roomProperties, bool startImmediately) {
    }

    /// <summary>
    /// _mapInitialized is set only when this method instantiates the map. If a "Map"-tagged object
    /// already exists or no map is selected, Update calls this method again on every frame.
    /// </summary>
    protected override void InitializeMap() {
        if (!_mapInitialized) {
            // load the map if we don't already have one loaded
            var mapGo = GameObject.FindGameObjectWithTag("Map");
            if (mapGo == null && GameManager.Instance.SelectedMap != null) {
                var map = GameManager.Instance.SelectedMap;
                map.InstantiatedGameObject = (GameObject)Instantiate(MapLoader.Instance.GetMapPrefab(map.MapName));
                // Peripherals are loaded right after instantiation, before the spawn points are
                // read from MapManager below.
                MapManager.Instance.LoadMapPeripherals();

                // Only the master client spawns enemies, and the tutorial map gets no spawn list,
                // so SpawnEnemies never runs there.
                if (PhotonNetwork.isMasterClient && map.MapName != "Tutorial-Campaign") {
                    var enemyTeam = TeamManager.Instance.SelectedTeams
                        .Where(x => x.MapTeam == MapTeams.Two).FirstOrDefault().Team;

                    // If MapTeams.Two has no entry, FirstOrDefault yields a default pair with a
                    // null Value, and _enemySpawns stays null.
                    _enemySpawns = MapManager.Instance.TeamSpawnPoint.Where(x => x.Key == MapTeams.Two).FirstOrDefault()
                        .Value;
                }

                _mapInitialized = true;
            }
        }
    }


    /// <summary>
    /// Spawns one turret bot at each remaining spawn point that lies within 40 units (2D distance)
    /// of the first local player. It names and configures each bot, then drops the used points from
    /// _enemySpawns.
    /// </summary>
    private void SpawnEnemies() {
        // One of these letters is picked at random as the bot name suffix, for example
        // "Bot-D-Turret-C".
        var botNames = new string[] {"A", "B", "C", "D", "E", "F"};
        var enemyTeam = TeamManager.Instance.SelectedTeams
            .Where(x => x.MapTeam == MapTeams.Two).FirstOrDefault().Team;

        var removeList = new List<SpawnPointData>();
        foreach (var spawnpoint in _enemySpawns) {
            // The player is looked up once per spawn point. With no local player, or a player
            // without a GameObject, nothing spawns this round and every point is kept.
            var player = GameManager.Instance.LocalActualPlayers.FirstOrDefault().Value;
            if (player != null && player.GameObject != null &&
                UnityEngine.Vector2.Distance(player.GameObject.transform.position, spawnpoint.Transform.position) <
                40) {
                var name = "Bot-" + enemyTeam.ToString() + "-Turret-" +
                           botNames[UnityEngine.Random.Range(0, botNames.Length)];
                // A spawn object named "Boss" gets a fixed name, which is also the key used below
                // to look up the boss values in GameData.turrets.
                if (spawnpoint.Transform.gameObject.name == "Boss")
                    name = "Bot-" + enemyTeam.ToString() + "-Turret-BOSS";
                var p = GameManager.Instance.SpawnSingleBot(spawnpoint.Transform.position.ToPlayerLevel(),
                    UnityEngine.Quaternion.identity, "Assault", name, -1f, -1f, -1f, false);


                // The display name follows the turret's weapon type. A Boss point overrides it
                // afterwards.
                if (p.BotBehaviour.Bot.Properties.Turret.Properties.WeaponType == WeaponTypes.Flamethrower)
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName = "Pyro";
                if (p.BotBehaviour.Bot.Properties.Turret.Properties.WeaponType == WeaponTypes.Rocketlauncher)
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName = "Rocket";
                if (p.BotBehaviour.Bot.Properties.Turret.Properties.WeaponType == WeaponTypes.Grenade)
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName = "Bomber";
                if (p.BotBehaviour.Bot.Properties.Turret.Properties.WeaponType == WeaponTypes.Railgun)
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName = "Plasma";
                if (spawnpoint.Transform.gameObject.name == "Boss") {
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName = "Boss";
                    p.BotBehaviour.gameObject.name = "Boss";
                    // The collider radius and gun position come from GameData.turrets under the
                    // bot name built above. Gun1 is the x-mirror of Gun2: a stored gun position of
                    // (0.5, 1) places Gun1 at (-0.5, 1) and Gun2 at (0.5, 1).
                    p.BotBehaviour.gameObject.GetComponent<CircleCollider2D>().radius =
                        (float) GameData.turrets[name]["Collider Radius"];
                    var gun = (UnityEngine.Vector2) GameData.turrets[name]["Gun Position"];
                    p.BotBehaviour.gameObject.transform.Find("Weapon").Find("Gun1").localPosition =
                        new UnityEngine.Vector2(-gun.x, gun.y);
                    p.BotBehaviour.gameObject.transform.Find("Weapon").Find("Gun2").localPosition = gun;
                    p.BotBehaviour.gameObject.transform.Find("Canvas").gameObject.SetActive(false);
                    p.BotBehaviour.gameObject.transform.Find("Weapon").Find("MalfunctionFX")
                        .GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    p.BotBehaviour.gameObject.transform.Find("Weapon").Find("Datastream").gameObject.SetActive(false);
                    p.BotBehaviour.gameObject.transform.Find("Weapon").Find("Datastream Red").gameObject
                        .SetActive(false);
                    // The boss tree is fetched before the owner is stopped. The owner is stopped,
                    // given the new tree, then restarted, so the boss runs its own behaviour
                    // instead of the default one.
                    var bossBehaviour = p.BotBehaviour.gameObject.transform.Find("Behaviours").Find("Behaviour Boss")
                        .GetComponent<BehaviourTree>();
                    p.BotBehaviour.gameObject.GetComponent<BehaviourTreeOwner>().StopBehaviour();
                    p.BotBehaviour.gameObject.GetComponent<BehaviourTreeOwner>().behaviour = bossBehaviour;
                    p.BotBehaviour.gameObject.GetComponent<BehaviourTreeOwner>().StartBehaviour();
                }

                // The name label shows the final display name in upper case, including the Boss
                // and weapon-based overrides.
                p.BotBehaviour.gameObject.transform.Find("Canvas").Find("Name").GetComponent<Text>().text =
                    p.BotBehaviour.Bot.Properties.Stats.PlayerName.ToUpper();

                // Used points are collected and removed after the loop, because removing from a
                // List while enumerating it with foreach throws.
                removeList.Add(spawnpoint);
            }
        }

        foreach (var spawnpoint in removeList)
            _enemySpawns.Remove(spawnpoint);
    }

    /// <summary>
    /// When called on the master client, the method first forwards itself to all other clients with
    /// the same message. Receivers are not master, so they do not forward it again. Each local
    /// player with a bot gets the translated, upper-cased message, the scoreboard, a deactivated
    /// and reset bot, and a menu. On "LEVEL COMPLETE" for levels 1 to 4 the menu is Continue. For
    /// level 5, or for any other message, it is Try Again.
    /// </summary>
    [RPC]
    public void EndCampaignLevel(string message = "GAME OVER") {
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("EndCampaignLevel", PhotonTargets.Others, message);
        foreach (var p in GameManager.Instance.LocalActualPlayers) {
            if (p.Value != null && p.Value.BotBehaviour != null && p.Value.BotBehaviour.Bot != null) {
                p.Value.BotBehaviour.HudManager.ScreenManager.SetVictoryMessage(
                    I2.Loc.LocalizationManager.GetTermTranslation(message, false).ToUpper());
                p.Value.BotBehaviour.HudManager.ScreenManager.SetVictoryMessageLabelVisibile(true);
                p.Value.BotBehaviour.HudManager.HideBotSetup();

                if (!p.Value.BotBehaviour.HudManager.ScreenManager.isScoreBoardVisible())
                    p.Value.BotBehaviour.HudManager.ScreenManager.SetScoreBoardVisible(true);

                p.Value.BotBehaviour.Bot.SetActive(false, false, true);
                p.Value.BotBehaviour.Bot.ResetPropertiesAndBehaviours(true, false);
                if (message == "LEVEL COMPLETE" && this.GetLevelCompleted() != 5) {
                    p.Value.BotBehaviour.HudManager.ScreenManager.Scoreboard.ShowContinueMenu();
                } else {
                    p.Value.BotBehaviour.HudManager.ScreenManager.Scoreboard.ShowTryAgainMenu();
                }
            }
        }
        // Progress is stored only on "LEVEL COMPLETE". An unrecognised map stores level 0.
        if (message == "LEVEL COMPLETE" && Singleton<StatsManager>.Instance != null &&
            Singleton<StatsManager>.Instance.StatsPlatform != null) {
            Singleton<StatsManager>.Instance.StatsPlatform.SetCampaignLevel(this.GetLevelCompleted());
        }
    }
    
    /// <summary>
    /// Compares the selected map name exactly against the five campaign level names. Level-03 gives
    /// 3, while no selected map or any other name gives 0.
    /// </summary>
    public int GetLevelCompleted()
    {
        int level_completed = 0;
        if(GameManager.Instance.SelectedMap == null){
            return level_completed;
        }
        if(GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-01"){
            level_completed = 1;
        }
        if(GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-02"){
            level_completed = 2;
        }
        if(GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-03"){
            level_completed = 3;
        }
        if(GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-04"){
            level_completed = 4;
        }
        if(GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-05"){
            level_completed = 5;
        }

        return level_completed;
    }

}
