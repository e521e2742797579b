/*
 * Drives the heat cycle of a networked match. Awake reads the same PlayerPrefs as the campaign
 * manager, plus match duration, private mode and the no-AI flag, and decides whether to start a
 * fake match. Once a heat start time exists, Update computes the remaining heat time on every
 * client. On the master client it also runs AI checks and the kill signal, and it advances
 * PreHeat, Match, CoolDown and Transition in turn when time runs out. Display and game mode events
 * update each frame, and on PS4 the party manager is notified whether gameplay is active.
 */
using System;
using System.Text;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Extensions;
using Assets.Scripts.MonoBehaviours.General;
using UnityEngine;
using UnityEngine.UI;

public class MatchManager : MatchManagerBase
{
    public override void Awake()
    {
        _randomizer = new System.Random();
        _fading = false;
        _hillMoveFading = false;

        _timeOfLastAiPlayerCheck = UnityEngine.Time.time - Assets.Scripts.Settings.CheckBotInterval;
        _roundStartTime = PhotonNetwork.time;
        _lastHillMovedTime = UnityEngine.Time.time;

        InvokeRepeating("SaveUserStats", 30, 30);
        SetDisconnectString(string.Empty);

        GameManager.Instance.LoadPlayerAreas();

        if (PlayerPrefs.HasKey("Game Type")){
            _gameType = PlayerPrefs.GetString("Game Type");
            if (_gameType == "Random")
                _gameType = null;
        }

        if (PlayerPrefs.HasKey("Selected Map"))
            _mapName = PlayerPrefs.GetString("Selected Map");   

        if(PlayerPrefs.HasKey("OfflineMode")){
            var mode = PlayerPrefs.GetString("OfflineMode").Trim();
            if(!string.IsNullOrEmpty(mode))
                bool.TryParse(mode, out _offlineMode);

            // handle offline tournament creation
            if (_offlineMode && _gameType == "Tournament" && PlayerPrefs.HasKey("TournamentData")){
                var data = PlayerPrefs.GetString("TournamentData").Trim();
                if(!string.IsNullOrEmpty(data))
                    _tournamentData =
                        (TournamentData) Singleton<assets.Scripts.Helpers.SerializationHelper>.Instance.Deserialize(
                            data, typeof (TournamentData));
            }
        }

        if(PlayerPrefs.HasKey("Match Duration")) {
            _matchDuration = PlayerPrefs.GetFloat("Match Duration");
            // A stored -1 (within 0.1) means the default duration: -1 becomes
            // Settings.MatchDuration, while 300 stays 300. Without the key, _matchDuration keeps
            // its existing value.
            if(Math.Abs(_matchDuration - -1) < 0.1f)
                _matchDuration = Assets.Scripts.Settings.MatchDuration;
        }

        if (PlayerPrefs.HasKey("Private Mode")){
            var privateMode = PlayerPrefs.GetString("Private Mode");
            // Only the exact string "True" enables private mode. The comparison is case-sensitive,
            // so "true" leaves it off.
            if (!string.IsNullOrEmpty(privateMode) && privateMode == bool.TrueString){
                _isPrivate = true;
            }
        }

        if (PlayerPrefs.HasKey("noaiplayers")){
            var noAIPlayers = PlayerPrefs.GetString("noaiplayers");
            if (!string.IsNullOrEmpty(noAIPlayers) && noAIPlayers == bool.TrueString){
                _noAIPlayers = true;
            }
        }

        // Fake matches apply only to non-tournament, public games, and only when
        // Settings.FakeMatch is on.
        if (_gameType != "Tournament" && !_isPrivate && Assets.Scripts.Settings.FakeMatch)
        {
            _loadFakeMatch = true;
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        if (_willBeLeaving)
            return;

        if (!_mapInitialized)
            InitializeMap();

        // No heat timing, AI checks or heat transitions run until a heat start time is set.
        if (_heatStartTime.HasValue)
        {
            // On a fake match, the master jumps straight into the match once, with its start
            // backdated 60 to 120 seconds, so it looks already under way.
            if(_loadFakeMatch && PhotonNetwork.isMasterClient) {
                StartMatch();
                _heatStartTime = PhotonNetwork.time - UnityEngine.Random.Range(60, 120);
                _heatDuration = _matchDuration;
                _loadFakeMatch = false;
            }
            
            // For example, a start of 1000, a duration of 300 and a network time of 1100 leave 200
            // seconds.
            _remainingTimeInHeat = _heatStartTime.Value + _heatDuration - PhotonNetwork.time;
            
            if (PhotonNetwork.isMasterClient)
            {
                // AI checks need more than one base player. In PreHeat they wait until at most
                // PreHeatDuration minus 3 seconds remain. In both heats they are rate-limited by
                // CheckBotInterval.
                if (Assets.Scripts.Settings.BasePlayerNumber > 1)
                {
                    if ((CurrentHeat == Heats.PreHeat &&
                        _remainingTimeInHeat <= Assets.Scripts.Settings.PreHeatDuration - 3 &&
                        _timeOfLastAiPlayerCheck <= Time.time - Assets.Scripts.Settings.CheckBotInterval) ||
                        (CurrentHeat == Heats.Match &&
                        _timeOfLastAiPlayerCheck <= Time.time - Assets.Scripts.Settings.CheckBotInterval))
                    {
                        // With _noAIPlayers set, the check time is never updated, so no AI update
                        // ever runs.
                        if (!_noAIPlayers)
                        {
                            UpdateAiPlayerStatus(false);
                            // The fake-match flag is already cleared where the start is
                            // backdated.
                            _loadFakeMatch = false;
                            _timeOfLastAiPlayerCheck = UnityEngine.Time.time;
                        }
                    }
                }

                // The kill signal goes out once per pre-heat, when the remaining time falls to
                // SpawnDelay. _killSignalSent keeps it from repeating.
                if (CurrentHeat == Heats.PreHeat && _remainingTimeInHeat <= Assets.Scripts.Settings.SpawnDelay &&
                    !_killSignalSent)
                    SendKillSignal();

                // Each expiry advances exactly one step, and only the master client advances.
                // Other clients only recompute the time and the display.
                if (_remainingTimeInHeat <= 0)
                {
                    switch (CurrentHeat)
                    {
                        case Heats.PreHeat:
                            StartMatch();
                            break;
                        case Heats.Match:
                            StartCoolDown();
                            break;
                        case Heats.CoolDown:
                            StartTransition();
                            break;
                        case Heats.Transition:
                            StartRound();
                            break;
                        default:
                            break;
                    }
                }
            }
            UpdateMatchDisplay();
        }

        UpdateGameModeEvents();

        // The notification is repeated every frame: true in PreHeat and Match, false in CoolDown
        // and Transition.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS4) {
            if (CurrentHeat != Heats.CoolDown && CurrentHeat != Heats.Transition)
                (Singleton<PartyManager>.Instance.Manager as PartyManagerPS4).NotifyPlus(true);
            else
                (Singleton<PartyManager>.Instance.Manager as PartyManagerPS4).NotifyPlus(false);
        }
    }
}
