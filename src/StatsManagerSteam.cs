/*
 * Keeps a set of integer player statistics in sync between Steam's user-stats service and a local
 * StatsPlatform object, and unlocks Steam achievements. Initialize must run first: it records the
 * app's game ID and registers two Steam callbacks. LoadBaseUserStats asks Steam for the current
 * stats, and the answer arrives later in OnUserStatsReceived, which reads each stat by name into a
 * new StatsPlatform. SaveUserStats writes that object's values back under the same names and asks
 * Steam to store them, and OnUserStatsStored handles the store result. Each method returns without
 * doing anything while SteamManager is not initialized.
 */
using System;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using Steamworks;
using UnityEngine;

public class StatsManagerSteam : Singleton<StatsManagerSteam> {
   public StatsPlatform StatsPlatform {
      get { return _statsPlatform; }
   }

   #region Steam Callbacks
   /// <summary>
   /// Held in fields so the registrations made in Initialize stay alive after that method returns.
   /// </summary>
   protected Callback<UserStatsReceived_t> _userStatsReceived;
   protected Callback<UserStatsStored_t> _userStatsStored;
   #endregion

   /// <summary>
   /// Compared with the game ID in each callback, so results for any other app are ignored.
   /// </summary>
   private CGameID _gameID;
   /// <summary>
   /// Null until a successful stats-received callback, and SaveUserStats writes nothing while it is
   /// null.
   /// </summary>
   private StatsPlatform _statsPlatform;
   /// <summary>
   /// Set when a stats-received callback reports a result other than OK, and cleared again by a
   /// later OK result.
   /// </summary>
   private bool _requestedStatsFailed;
   /// <summary>
   /// Set as soon as a request is sent, before Steam has answered.
   /// </summary>
   private bool _requestedStats;
   private bool _savingStatsFailed;
   private bool _savingStats;

   public void Initialize() {
      if (!SteamManager.Initialized) {
         return;
      }

      // Built from the running app's ID so it can be compared with the m_nGameID of incoming
      // callbacks.
      _gameID = new CGameID(SteamUtils.GetAppID());
      _userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
      _userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
      _requestedStatsFailed = false;
      _requestedStats = false;
      _savingStatsFailed = false;
      _savingStats = false;
   }

   public void LoadBaseUserStats() {
      if (!SteamManager.Initialized) {
         return;
      }

      if (!SteamManager.Initialized) {
         _requestedStatsFailed = true;
         _requestedStats = true;
         return;
      }

      // Asynchronous: the values become available only when OnUserStatsReceived fires.
      SteamUserStats.RequestCurrentStats();
      _requestedStats = true;
   }

   public void SaveUserStats() {
      if (!SteamManager.Initialized) {
         return;
      }

      // Until stats have been received there is nothing to write, so the whole call, StoreStats
      // included, is skipped.
      if (_statsPlatform != null) {
         // Each Steam stat name must match the name read in OnUserStatsReceived. Some differ from
         // the property names, e.g. HillTime is stored as "HillPoints" and EnergyPickedUp as
         // "EnergyCollected".
         SteamUserStats.SetStat("Kills", _statsPlatform.Kills);
         SteamUserStats.SetStat("FlagCaptures", _statsPlatform.FlagCaptures);
         SteamUserStats.SetStat("HillPoints", _statsPlatform.HillTime);
         SteamUserStats.SetStat("GamesWon", _statsPlatform.Wins);
         SteamUserStats.SetStat("GamesLost", _statsPlatform.Losses);
         SteamUserStats.SetStat("GamesTied", _statsPlatform.Ties);
         SteamUserStats.SetStat("GamesPlayed", _statsPlatform.GamesPlayed);
         SteamUserStats.SetStat("Emp", _statsPlatform.Emp);
         SteamUserStats.SetStat("TurretDrops", _statsPlatform.TurretDrops);
         SteamUserStats.SetStat("TurretDropNearFlag", _statsPlatform.TurretDropsNearFlag);
         SteamUserStats.SetStat("AbsorbedBullets", _statsPlatform.AbsorbedBullets);
         SteamUserStats.SetStat("EnergyOrbsCollected", _statsPlatform.EnergyOrbsCollected);
         SteamUserStats.SetStat("EnergyCollected", _statsPlatform.EnergyPickedUp);
         SteamUserStats.SetStat("GeneratorDamaged", _statsPlatform.GeneratorDamaged);
         SteamUserStats.SetStat("MassiveEMP", _statsPlatform.MassiveEmp);
         SteamUserStats.SetStat("Snipes", _statsPlatform.Snipes);
         SteamUserStats.SetStat("MinesTriggered", _statsPlatform.MinesTriggered);
         SteamUserStats.SetStat("TournamentWins", _statsPlatform.TournamentWins);
         SteamUserStats.SetStat("MalfunctionKills", _statsPlatform.MalfunctionKills);
         SteamUserStats.SetStat("TeamsPlayed", _statsPlatform.TeamsPlayed);
         SteamUserStats.SetStat("Score", _statsPlatform.Score);
         SteamUserStats.SetStat("Deaths", _statsPlatform.Deaths);
         SteamUserStats.SetStat("Points", _statsPlatform.Points);
         SteamUserStats.SetStat("FlagReturns", _statsPlatform.FlagReturns);
         SteamUserStats.SetStat("FlagPickups", _statsPlatform.FlagPickups);
         SteamUserStats.SetStat("CampaignLevel", _statsPlatform.CampaignLevel);
         // Uploads the values set above, along with any achievements set since the last store, and
         // the outcome is reported to OnUserStatsStored.
         SteamUserStats.StoreStats();
      }
   }

   public void UnlockAchievement(Achievements achievement) {
      // The match is by name. An Achievements value whose name has no counterpart in
      // SteamAchievements returns without touching Steam.
      if (!Enum.IsDefined(typeof (SteamAchievements), achievement.ToString())) {
         return;
      }
      if (!SteamManager.Initialized) {
         return;
      }

      // Starts false, so if Steam cannot report the achievement's state, the code goes on to set
      // it.
      var unlocked = false;
      SteamUserStats.GetAchievement(achievement.ToString(), out unlocked);
      if (!unlocked) {
         // Setting an already-unlocked achievement is skipped, which avoids an extra store.
         SteamUserStats.SetAchievement(achievement.ToString());
         // The achievement is committed only through this store, which does not happen while
         // _statsPlatform is still null.
         SaveUserStats();
      }
   }

   #region Steam Callbacks
   private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
      if (!SteamManager.Initialized) {
         return;
      }

      // Results for other game IDs are dropped, and the flags and stats stay as they were.
      if ((ulong)_gameID == pCallback.m_nGameID) {
         if (pCallback.m_eResult == EResult.k_EResultOK) {
            _requestedStats = true;
            _requestedStatsFailed = false;
            int kills;
            SteamUserStats.GetStat("Kills", out kills);
            int flagCaptures;
            SteamUserStats.GetStat("FlagCaptures", out flagCaptures);
            int hillTime;
            SteamUserStats.GetStat("HillPoints", out hillTime);
            int wins, losses, ties, gamesPlayed;
            SteamUserStats.GetStat("GamesWon", out wins);
            SteamUserStats.GetStat("GamesLost", out losses);
            SteamUserStats.GetStat("GamesTied", out ties);
            SteamUserStats.GetStat("GamesPlayed", out gamesPlayed);
            int emp;
            SteamUserStats.GetStat("Emp", out emp);
            int turretDrops, turretDropsNearFlag;
            SteamUserStats.GetStat("TurretDrops", out turretDrops);
            SteamUserStats.GetStat("TurretDropNearFlag", out turretDropsNearFlag);
            int absorbedBullets;
            SteamUserStats.GetStat("AbsorbedBullets", out absorbedBullets);
            int energyOrbsCollected;
            SteamUserStats.GetStat("EnergyOrbsCollected", out energyOrbsCollected);
            int energyPickedUp;
            SteamUserStats.GetStat("EnergyCollected", out energyPickedUp);
            int generatorDamaged;
            SteamUserStats.GetStat("GeneratorDamaged", out generatorDamaged);
            int massiveEmp;
            SteamUserStats.GetStat("MassiveEMP", out massiveEmp);
            int snipes;
            SteamUserStats.GetStat("Snipes", out snipes);
            int minesTriggered;
            SteamUserStats.GetStat("MinesTriggered", out minesTriggered);
            int tournamentWins;
            SteamUserStats.GetStat("TournamentWins", out tournamentWins);
            int malfunctionKills;
            SteamUserStats.GetStat("MalfunctionKills", out malfunctionKills);
            int teamsPlayed;
            SteamUserStats.GetStat("TeamsPlayed", out teamsPlayed);
            int score;
            SteamUserStats.GetStat("Score", out score);
            int deaths;
            SteamUserStats.GetStat("Deaths", out deaths);
            int points;
            SteamUserStats.GetStat("Points", out points);
            int flagReturns, flagPickups;
            SteamUserStats.GetStat("FlagReturns", out flagReturns);
            SteamUserStats.GetStat("FlagPickups", out flagPickups);
            int campaignLevel;
            SteamUserStats.GetStat("CampaignLevel", out campaignLevel);
            // Replaces the whole object, so local changes made to the previous instance are lost.
            // Callers that kept the old reference from the StatsPlatform property still hold the
            // stale object.
            _statsPlatform = new StatsPlatform {
               Kills = kills,
               FlagCaptures = flagCaptures,
               HillTime = hillTime,
               Wins = wins,
               Losses = losses,
               Ties = ties,
               GamesPlayed = gamesPlayed,
               Emp = emp,
               TurretDrops = turretDrops,
               TurretDropsNearFlag = turretDropsNearFlag,
               AbsorbedBullets = absorbedBullets,
               EnergyOrbsCollected = energyOrbsCollected,
               EnergyPickedUp = energyPickedUp,
               GeneratorDamaged = generatorDamaged,
               MassiveEmp = massiveEmp,
               Snipes = snipes,
               MinesTriggered = minesTriggered,
               TournamentWins = tournamentWins,
               MalfunctionKills = malfunctionKills,
               TeamsPlayed = teamsPlayed,
               Score = score,
               Deaths = deaths,
               Points = points,
               FlagReturns = flagReturns,
               FlagPickups = flagPickups,
               CampaignLevel = campaignLevel
            };
         } else {
            // The previous _statsPlatform, which may be null, is kept.
            _requestedStatsFailed = true;
         }
      }
   }

   private void OnUserStatsStored(UserStatsStored_t pCallback) {
      if (!SteamManager.Initialized) {
         return;
      }

      // Store results for other game IDs are dropped.
      if ((ulong)_gameID == pCallback.m_nGameID) {
         if (pCallback.m_eResult == EResult.k_EResultOK) {
            return;
         } else if (pCallback.m_eResult == EResult.k_EResultInvalidParam) {
            // One or more stats we set broke a constraint. Reload the current stats.
            var oldCallback = new UserStatsReceived_t {
               m_eResult = EResult.k_EResultOK,
               m_nGameID = (ulong)_gameID
            };
            // The result is marked OK and carries this app's game ID, so it passes both checks in
            // OnUserStatsReceived. That call then reads Steam's values and overwrites the local
            // stats with them.
            OnUserStatsReceived(oldCallback);
         } else {
            // Other failures are only logged, so the local stats keep their unsaved values and the
            // store is not retried.
            Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
         }
      }
   }
   #endregion
}
