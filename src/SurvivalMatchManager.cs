/*
 * Runs a wave-based survival match. Awake sets the timers and reads game type, offline mode and
 * tournament data from PlayerPrefs. Each frame, Update lets the master check for a finished wave
 * and for all players dead, and refreshes the HUD on every client. StartNextWaveSpawn announces a
 * wave and has the master call SpawnNextWave after _spawnWaveDelay; ActualSpawnNextWave then
 * spawns the bots on the master and advances _currentWave on every client. Both RPCs are relayed
 * buffered from the master and recorded in _eventBuffer, where a repeat with the same sender and
 * sent time returns early.
 */
using System;
using System.Collections.Generic;
using assets.Scripts.Helpers;
using Assets.Scripts;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using I2.Loc;
using System.Linq;
using UnityEngine;

public class SurvivalMatchManager : MatchManagerBase
{
	/// <summary>
	/// Seconds from announcing a wave to spawning it; also the base of the HUD countdown.
	/// </summary>
	private float _spawnWaveDelay = 5f;

	private Teams _playerTeam = Teams.A;

	/// <summary>
	/// Number of waves spawned so far; ActualSpawnNextWave sets it to its argument plus one.
	/// </summary>
	private int _currentWave;

	private Teams[] _aiTeams = new Teams[0];

	/// <summary>
	/// True from StartNextWaveSpawn until ActualSpawnNextWave. It keeps CheckWaveDone from starting
	/// another wave and turns on the countdown display.
	/// </summary>
	private bool _waveIncoming;

	/// <summary>
	/// PhotonNetwork.time of the last wave spawn, starting at 0.
	/// </summary>
	private double _lastWaveSpawnTime;

	private double _lastStartWaveSpawnTime;

	/// <summary>
	/// Time.time at Awake; Update stores the time elapsed since then in _remainingTimeInHeat.
	/// </summary>
	private float _survivalModeStart;

	public Teams PlayerTeam
	{
		get
		{
			return _playerTeam;
		}
	}

	public int CurrentWave
	{
		get
		{
			return _currentWave;
		}
	}

	public override void Awake()
	{
		_survivalModeStart = Time.time;
		_heatStartTime = PhotonNetwork.time;
		_roundStartTime = PhotonNetwork.time;
		_randomizer = new System.Random();
		_fading = false;
		_hillMoveFading = false;
		_timeOfLastAiPlayerCheck = Time.time - Settings.CheckBotInterval;
		_lastHillMovedTime = Time.time;
		InvokeRepeating("SaveUserStats", 30f, 30f);
		SetDisconnectString(string.Empty);
		GameManager.Instance.LoadPlayerAreas();
		if (PlayerPrefs.HasKey("Game Type"))
		{
			_gameType = PlayerPrefs.GetString("Game Type");
			if (_gameType == "Random")
			{
				_gameType = null;
			}
		}
		_mapName = "Survival";
		if (PlayerPrefs.HasKey("OfflineMode"))
		{
			string offlineModeText = PlayerPrefs.GetString("OfflineMode").Trim();
			if (!string.IsNullOrEmpty(offlineModeText))
			{
				// If parsing fails, TryParse sets _offlineMode to false.
				bool.TryParse(offlineModeText, out _offlineMode);
			}
			// Tournament data is read only for an offline tournament, and only when the stored
			// string is not blank.
			if (_offlineMode && _gameType == "Tournament" && PlayerPrefs.HasKey("TournamentData"))
			{
				string serializedTournamentData = PlayerPrefs.GetString("TournamentData").Trim();
				if (!string.IsNullOrEmpty(serializedTournamentData))
				{
					_tournamentData = (TournamentData)Singleton<SerializationHelper>.Instance.Deserialize(serializedTournamentData, typeof(TournamentData));
				}
			}
		}
		_currentHeat = Heats.Match;
		GameManager.Instance.SelectedGameType = GameTypes.Survival;
		_isPrivate = true;
	}

	public void SetSelectedTeam(TeamData selectedTeam)
	{
		_playerTeam = selectedTeam.Team;
		// _aiTeams holds every other selected team.
		_aiTeams = TeamManager.Instance.SelectedTeams.Where((TeamData t) => t.Team != _playerTeam).Select((TeamData t) => t.Team).ToArray();
	}

	private void Update()
	{
		// Once LeaveSurvival has run, all per-frame work stops while the scene quits.
		if (_willBeLeaving)
		{
			return;
		}
		if (!_mapInitialized)
		{
			InitializeMap();
		}
		// Any heat other than CoolDown is forced back to Match each frame.
		if (_currentHeat != Heats.CoolDown)
		{
			_currentHeat = Heats.Match;
		}
		if (_heatStartTime.HasValue)
		{
			_remainingTimeInHeat = Time.time - _survivalModeStart;
			// Only the master decides when a wave is over or all players are dead; other clients
			// follow through the RPCs.
			if (PhotonNetwork.isMasterClient)
			{
				if (CheckWaveDone())
				{
					StartNextWaveSpawn(photonView.viewID, PhotonNetwork.time);
				}
				CheckPlayers();
			}
			UpdateSurvivalMatchDisplay();
			if (CurrentHeat == Heats.CoolDown)
			{
				DisplayWinner();
			}
		}
		if (Application.platform == RuntimePlatform.PS4)
		{
			if (CurrentHeat != Heats.CoolDown && CurrentHeat != Heats.Transition)
			{
				((PartyManagerPS4)Singleton<PartyManager>.Instance.Manager).NotifyPlus(true);
			}
			else
			{
				((PartyManagerPS4)Singleton<PartyManager>.Instance.Manager).NotifyPlus(false);
			}
		}
	}

	private void CheckPlayers()
	{
		if (CheckAllDead() && CurrentHeat != Heats.CoolDown)
		{
			StartCoolDown();
			// Leaves for the menu 20 seconds later; the heat test keeps a later frame that sees
			// CoolDown from scheduling the leave again.
			Invoke("LeaveSurvival", 20f);
		}
	}

	public bool CheckAllDead()
	{
		// Starts true only when players exist, so an empty list yields false. A player keeps it
		// false if the bot is alive, or if it is dead but last spawned no later than
		// _roundStartTime. A player whose data, behaviour or bot is null counts as dead.
		bool allDead = GameManager.Instance.ActualPlayers.Count > 0;
		foreach (KeyValuePair<int, PlayerData> actualPlayer in GameManager.Instance.ActualPlayers)
		{
			if (actualPlayer.Value != null && actualPlayer.Value.BotBehaviour != null && actualPlayer.Value.BotBehaviour.Bot != null && (actualPlayer.Value.BotBehaviour.Bot.Properties.Alive || (!actualPlayer.Value.BotBehaviour.Bot.Properties.Alive && actualPlayer.Value.BotBehaviour.Bot.LastSpawnTime <= _roundStartTime)))
			{
				allDead = false;
			}
		}
		return allDead;
	}

	private void UpdateSurvivalMatchDisplay()
	{
		if (_waveIncoming)
		{
			// Counts down from the local announce time. E.g. announced at 100.0 with a delay of 5,
			// at 103.4 the display shows "1.6" and, being under 2, starts fading.
			double secondsUntilSpawn = _lastStartWaveSpawnTime + _spawnWaveDelay - PhotonNetwork.time;
			if (secondsUntilSpawn > 0.0)
			{
				if (secondsUntilSpawn < 2.0 && !_fading)
				{
					foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers)
					{
						if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null && localActualPlayer.Value.BotBehaviour.HudManager != null)
						{
							if (localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementAlt != null)
							{
								localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementAlt.FadeOut(1f);
							}
							if (localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.Announcement != null)
							{
								localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.Announcement.FadeOut(1f);
							}
						}
					}
					// _fading is passed to Announce on this frame and cleared at the end of the
					// method, so the fade-out is requested on every frame of the last two seconds.
					_fading = true;
				}
				foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers)
				{
					if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null && localActualPlayer.Value.BotBehaviour.HudManager != null && localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementAlt != null && localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.Announcement != null)
					{
						localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.Announcement.Announce(string.Empty, _fading);
						// The translated term is upper-cased, then its first placeholder takes the
						// seconds with one decimal.
						string waveIncomingMessage = string.Format(LocalizationManager.GetTermTranslation("message-waveIncoming", false).ToUpper(), secondsUntilSpawn.ToString("0.0"));
						localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementAlt.Announce(waveIncomingMessage, _fading);
					}
				}
			}
		}
		// Local players who are dead past their respawn time (TimeTillRespawn below -0.1) and have
		// no bot setup open are put into spectator mode.
		if (CurrentHeat == Heats.Match)
		{
			foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers)
			{
				if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null && localActualPlayer.Value.BotBehaviour.HudManager != null && localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementAlt != null && localActualPlayer.Value.BotBehaviour.Bot != null && !localActualPlayer.Value.BotBehaviour.Bot.Properties.Alive && localActualPlayer.Value.BotBehaviour.Bot.TimeTillRespawn < -0.1f && !localActualPlayer.Value.BotBehaviour.HudManager.IsBotSetupVisible())
				{
					localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.AnnouncementMessage.SpectatorMode(0.1f);
				}
			}
		}
		_fading = false;
	}

	private bool CheckWaveDone()
	{
		// A wave is over when no bot players remain or SurvivalWaveSpawnTime has passed since the
		// last spawn, unless a wave is already incoming. With _lastWaveSpawnTime at 0, the first
		// check is true as soon as PhotonNetwork.time exceeds that setting.
		return (GameManager.Instance.BotPlayers.Count <= 0 || PhotonNetwork.time > _lastWaveSpawnTime + Settings.SurvivalWaveSpawnTime) && !_waveIncoming;
	}

	[RPC]
	public override void StartNextWaveSpawn(int sender, double sentTime)
	{
		// Once cooling down, after wave 50 or with all players dead, no wave starts.
		if (CurrentHeat == Heats.CoolDown)
		{
			return;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// OthersBuffered also reaches clients that join later. The sender and time travel with
			// the call, so the buffer check below can match it.
			photonView.RPC("StartNextWaveSpawn", PhotonTargets.OthersBuffered, sender, sentTime);
			// The actual spawn happens after the delay, and only on the master; after wave 50
			// the others get the call to cool down, and no wave spawns.
			if (_currentWave != 50)
			{
				Invoke("SpawnNextWave", _spawnWaveDelay);
			}
		}
		if (_eventBuffer != null && _eventBuffer.Count > 0)
		{
			// A matching sender and sent time means this event was already applied, so it is
			// skipped.
			BufferedEvent bufferedEvent = _eventBuffer.FirstOrDefault((BufferedEvent b) => b.EventType == BufferedEventType.StartNextWaveSpawn && b.OtherBotPhotonViewId == sender && b.RPCPhotonTime == sentTime);
			if (bufferedEvent != null)
			{
				return;
			}
		}
		_eventBuffer.Add(new BufferedEvent(sender, BufferedEventType.StartNextWaveSpawn, new object[0], sentTime));
		// Local receive time, which starts this client's countdown.
		_lastStartWaveSpawnTime = PhotonNetwork.time;
		// _currentWave counts the waves spawned, and this call comes once the last of them is
		// done, so the value 10 means ten waves were survived.
		if (_currentWave == 10)
		{
			Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Survive_10_Waves);
		}
		if (_currentWave == 50)
		{
			_waveIncoming = false;
			StartCoolDown();
			Invoke("LeaveSurvival", 15f);
		}
		else
		{
			_waveIncoming = true;
		}
	}

	private void LeaveSurvival()
	{
		_willBeLeaving = true;
		// Local players quit in descending PlayerNumber order, each to the Menu scene.
		foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers.OrderByDescending((KeyValuePair<int, PlayerData> p) => p.Value.PlayerNumber))
		{
			if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null && localActualPlayer.Value.BotBehaviour.Bot != null)
			{
				localActualPlayer.Value.BotBehaviour.HudManager.StartQuittingScene(false, "Menu");
			}
		}
	}

	private void SpawnNextWave()
	{
		// Called by name through Invoke, on the master only, with the wave index before it
		// advances.
		ActualSpawnNextWave(_currentWave, photonView.viewID, PhotonNetwork.time);
	}

	[RPC]
	private void ActualSpawnNextWave(int currentWave, int sender, double sentTime)
	{
		if (PhotonNetwork.isMasterClient)
		{
			// The master relays the wave index it spawned, so every client sets the same
			// _currentWave regardless of its own count.
			photonView.RPC("ActualSpawnNextWave", PhotonTargets.OthersBuffered, currentWave, sender, sentTime);
			// Bots are spawned only on the master.
			SpawnBotsForWave(currentWave);
		}
		if (_eventBuffer != null && _eventBuffer.Count > 0)
		{
			BufferedEvent bufferedEvent = _eventBuffer.FirstOrDefault((BufferedEvent b) => b.EventType == BufferedEventType.SpawnNextWave && b.OtherBotPhotonViewId == sender && b.RPCPhotonTime == sentTime);
			if (bufferedEvent != null)
			{
				return;
			}
		}
		_eventBuffer.Add(new BufferedEvent(sender, BufferedEventType.SpawnNextWave, new object[1] { currentWave }, sentTime));
		_lastWaveSpawnTime = PhotonNetwork.time;
		// E.g. a spawn with currentWave 0 makes _currentWave 1, which is the number announced
		// below.
		_currentWave = currentWave + 1;
		_waveIncoming = false;
		foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers)
		{
			if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null)
			{
				if (!localActualPlayer.Value.BotBehaviour.Bot.Properties.Alive)
				{
					localActualPlayer.Value.BotBehaviour.ChangeBotSelected();
				}
				else
				{
					localActualPlayer.Value.BotBehaviour.Hit(-localActualPlayer.Value.BotBehaviour.Bot.Properties.Status.Properties.SpawnHealth, localActualPlayer.Value.BotBehaviour.photonView.viewID);
				}
			}
		}
		foreach (KeyValuePair<int, PlayerData> localActualPlayer in GameManager.Instance.LocalActualPlayers)
		{
			if (localActualPlayer.Value != null && localActualPlayer.Value.BotBehaviour != null)
			{
				localActualPlayer.Value.BotBehaviour.HudManager.ScreenManager.WaveAnnouncement(_currentWave);
			}
		}
	}

	private void SpawnBotsForWave(int currentWave)
	{
		// Turns the zero-based argument into the wave number: its last digit picks the layout and
		// its tens pick the health tier. E.g. wave 23 gives layout 3, tier 2 and health 1.3; wave
		// 50 is tier 5, matches no case and keeps 1.0.
		currentWave++;
		// Every wave bot is on team D.
		Teams[] teams = new Teams[1] { Teams.D };
		int waveLayout = currentWave % 10;
		int difficultyTier = (currentWave - waveLayout) / 10;
		float healthMultiplier = 1f;
		float damageMultiplier = 1f;
		switch (difficultyTier)
		{
		case 1:
			healthMultiplier = 1.2f;
			break;
		case 2:
			healthMultiplier = 1.3f;
			break;
		case 3:
			healthMultiplier = 1.4f;
			break;
		case 4:
			healthMultiplier = 1.5f;
			break;
		}
		int playerCount = GameManager.Instance.ActualPlayers.Count;
		// Even counts from 2 to 8 set the damage multiplier, while 3, 5 and 7 scale health
		// further. E.g. wave 15 with 3 players gives health 1.2 × 1.2 = 1.44. One player, or more
		// than 8, changes nothing.
		switch (playerCount)
		{
		case 2:
			damageMultiplier = 1.2f;
			break;
		case 3:
			healthMultiplier *= 1.2f;
			break;
		case 4:
			damageMultiplier = 1.3f;
			break;
		case 5:
			healthMultiplier *= 1.3f;
			break;
		case 6:
			damageMultiplier = 1.4f;
			break;
		case 7:
			healthMultiplier *= 1.4f;
			break;
		case 8:
			damageMultiplier = 1.5f;
			break;
		}
		// Each layout spawns 16 bots in all, in one to three groups. The per-group values rise
		// toward layouts 9 and 0, and the health and damage bases are scaled by the multipliers
		// above.
		switch (waveLayout)
		{
		case 1:
			GameManager.Instance.SpawnMiniBots(teams, 16, Vector2.zero, 0.5f, 0.5f * healthMultiplier, 0.25f * damageMultiplier);
			break;
		case 2:
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 0.5f, 0.5f * healthMultiplier, 0.25f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 0.75f, 0.5f * healthMultiplier, 0.35f * damageMultiplier);
			break;
		case 3:
			GameManager.Instance.SpawnMiniBots(teams, 16, Vector2.zero, 0.75f, 0.5f * healthMultiplier, 0.35f * damageMultiplier);
			break;
		case 4:
			GameManager.Instance.SpawnMiniBots(teams, 4, Vector2.zero, 0.5f, 0.5f * healthMultiplier, 0.25f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 4, Vector2.zero, 0.75f, 0.5f * healthMultiplier, 0.35f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.45f * damageMultiplier);
			break;
		case 5:
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 0.75f, 0.5f * healthMultiplier, 0.35f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.45f * damageMultiplier);
			break;
		case 6:
			GameManager.Instance.SpawnMiniBots(teams, 16, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.45f * damageMultiplier);
			break;
		case 7:
			GameManager.Instance.SpawnMiniBots(teams, 4, Vector2.zero, 0.75f, 0.5f * healthMultiplier, 0.35f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 4, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.45f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.65f * damageMultiplier);
			break;
		case 8:
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.45f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.65f * damageMultiplier);
			break;
		case 9:
			GameManager.Instance.SpawnMiniBots(teams, 16, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.65f * damageMultiplier);
			break;
		case 0:
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.65f * damageMultiplier);
			GameManager.Instance.SpawnMiniBots(teams, 8, Vector2.zero, 1f, 0.6f * healthMultiplier, 0.85f * damageMultiplier);
			break;
		}
	}
}
