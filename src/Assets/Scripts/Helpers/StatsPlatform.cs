/*
 * Keeps a player's lifetime counters on top of StatsBase and turns changes to them into
 * achievement unlocks and periodic saves through the StatsManager singleton. Each Score method
 * increments one counter and then checks it. Most achievements fire on an exact count, often the
 * first, and several counters save the user's stats whenever they reach a multiple of ten.
 * Overrides of base scoring methods call the base method first and then read the inherited
 * property, so their checks see the value the base leaves. The property setters write counters
 * directly and run none of these checks, so a value loaded or set past a threshold unlocks
 * nothing.
 */
using Assets.Scripts.Enumerations;

namespace Assets.Scripts.Helpers
{
	public class StatsPlatform : StatsBase
	{
		/// <summary>
		/// Match results. _gamesPlayed is not counted on its own; CalculateGamesPlayed recomputes
		/// it as the sum of these three.
		/// </summary>
		private int _wins;
		private int _losses;
		private int _ties;
		private int _gamesPlayed;
		private int _emp;
		private int _turretDrops;
		private int _turretDropsNearFlag;
		private int _absorbedBullets;
		private int _energyOrbsCollected;
		private int _generatorDamaged;
		private int _massiveEmp;
		private int _snipes;
		private int _minesTriggered;
		private int _tournamentWins;
		private int _malfunctionKills;
		/// <summary>
		/// A four-digit team mask stored as a decimal number, one digit per team; see
		/// ScoreTeamsPlayed.
		/// </summary>
		private int _teamsPlayed;

		public StatsPlatform()
		{
			_wins = 0;
			_losses = 0;
			_ties = 0;
			_gamesPlayed = 0;
			_emp = 0;
			_turretDrops = 0;
			_turretDropsNearFlag = 0;
			_absorbedBullets = 0;
			_energyOrbsCollected = 0;
			_generatorDamaged = 0;
			_massiveEmp = 0;
			_snipes = 0;
			_minesTriggered = 0;
			_tournamentWins = 0;
			_malfunctionKills = 0;
			_teamsPlayed = 0;
		}

		public int AbsorbedBullets
		{
			get { return _absorbedBullets; }
			set { _absorbedBullets = value; }
		}

		public int Emp
		{
			get { return _emp; }
			set { _emp = value; }
		}

		public int EnergyOrbsCollected
		{
			get { return _energyOrbsCollected; }
			set { _energyOrbsCollected = value; }
		}

		public int GamesPlayed
		{
			get { return _gamesPlayed; }
			set { _gamesPlayed = value; }
		}

		public int GeneratorDamaged
		{
			get { return _generatorDamaged; }
			set { _generatorDamaged = value; }
		}

		public int MalfunctionKills
		{
			get { return _malfunctionKills; }
			set { _malfunctionKills = value; }
		}

		public int MassiveEmp
		{
			get { return _massiveEmp; }
			set { _massiveEmp = value; }
		}

		public int MinesTriggered
		{
			get { return _minesTriggered; }
			set { _minesTriggered = value; }
		}

		public int Snipes
		{
			get { return _snipes; }
			set { _snipes = value; }
		}

		public int TeamsPlayed
		{
			get { return _teamsPlayed; }
			set { _teamsPlayed = value; }
		}

		public int TournamentWins
		{
			get { return _tournamentWins; }
			set { _tournamentWins = value; }
		}

		public int TurretDrops
		{
			get { return _turretDrops; }
			set { _turretDrops = value; }
		}

		public int TurretDropsNearFlag
		{
			get { return _turretDropsNearFlag; }
			set { _turretDropsNearFlag = value; }
		}

		public int Wins
		{
			get { return _wins; }
			set { _wins = value; }
		}

		public int Losses
		{
			get { return _losses; }
			set { _losses = value; }
		}

		public int Ties
		{
			get { return _ties; }
			set { _ties = value; }
		}

		/// <summary>
		/// Counts a win, refreshes the games total, saves on every tenth win and unlocks the
		/// ten-win achievement when the count is exactly 10. CalculateGamesPlayed can also save, so
		/// one call may save twice, for example at 10 wins with no losses or ties.
		/// </summary>
		public virtual void ScoreWin()
		{
			_wins++;
			CalculateGamesPlayed();

			if (_wins != 0 && _wins%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}

			if (_wins == 10)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Games_Won_10);
			}
		}

		public virtual void ScoreLoss()
		{
			_losses++;
			CalculateGamesPlayed();
		}

		public virtual void ScoreTie()
		{
			_ties++;
			CalculateGamesPlayed();
		}

		/// <summary>
		/// Rebuilds the total from the three result counters instead of incrementing it, so it
		/// matches them even after they are set directly. It saves at every multiple of ten games
		/// and unlocks the fifty-game achievement when the total is exactly 50. For example, 20
		/// wins, 25 losses and 5 ties give a total of 50, and both the save and the unlock fire.
		/// </summary>
		protected void CalculateGamesPlayed()
		{
			_gamesPlayed = _wins + _losses + _ties;

			// The zero check stops a total of 0, which is also a multiple of ten, from saving.
			if (_gamesPlayed != 0 && _gamesPlayed%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}

			if (_gamesPlayed == 50)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Games_Played_50);
			}
		}

		/// <summary>
		/// The == 1 test unlocks on the first EMP only; later calls just count. The other
		/// first-time achievements below follow the same pattern.
		/// </summary>
		public virtual void ScoreEmp()
		{
			_emp++;

			if (_emp == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.EMP);
			}
		}

		/// <summary>
		/// Only counts; no achievement or save is tied to this counter.
		/// </summary>
		public virtual void ScoreTurretDrop()
		{
			_turretDrops++;
		}

		public virtual void ScoreTurretDropNearFlag()
		{
			_turretDropsNearFlag++;

			if (_turretDropsNearFlag == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Drop_Turret_Near_Flag);
			}
		}

		public virtual void ScoreAbsorbedBullets()
		{
			_absorbedBullets++;

			if (_absorbedBullets == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Absorb_Bullets_With_Shield);
			}
		}

		/// <summary>
		/// Counts one orb per pickup whatever the amount, and passes the amount on to the base
		/// method. It saves on every tenth orb and unlocks an achievement at exactly ten.
		/// </summary>
		public override void ScoreEnergyPickup(int amount)
		{
			_energyOrbsCollected++;
			base.ScoreEnergyPickup(amount);

			if (_energyOrbsCollected != 0 && _energyOrbsCollected%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}

			if (_energyOrbsCollected == 10)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Survive_10_Waves);
			}
		}

		public virtual void ScoreGeneratorDamaged()
		{
			_generatorDamaged++;
		}

		public virtual void ScoreMassiveEmp()
		{
			_massiveEmp++;

			if (_massiveEmp == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Massive_EMP);
			}
		}

		public virtual void ScoreSnipe()
		{
			_snipes++;

			if (_snipes == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Snipe);
			}
		}

		public virtual void ScoreMinesTriggered()
		{
			_minesTriggered++;

			if (_minesTriggered == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Trigger_Mine);
			}
		}

		/// <summary>
		/// Only counts; no achievement or save is tied to tournament wins.
		/// </summary>
		public virtual void ScoreTournamentWin()
		{
			_tournamentWins++;
		}

		public virtual void ScoreMalfunctionKills()
		{
			_malfunctionKills++;

			if (_malfunctionKills != 0 && _malfunctionKills%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}

			if (_malfunctionKills == 10)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Kills_While_Malfunctioning_10);
			}
		}

		/// <summary>
		/// Records which of teams A to D the player has used by keeping one decimal digit per team,
		/// with D on the left and A on the right. Example: a stored 10 renders as "0010", meaning
		/// only B so far. Playing as A builds "0001", the merge gives "0011", and 11 is stored. The
		/// all-teams achievement fires only on the call that first reaches 1111.
		/// </summary>
		public virtual void ScoreTeamsPlayed(Teams team)
		{
			// D4 pads the value to four digits so the character positions line up with newmask.
			// Without it, values under 1000 would lose their leading zeros.
			var bits = _teamsPlayed.ToString("D4"); //use digit mask to record distinct teams played
			var bmask = bits.ToCharArray();
			var newmask = new[] { '0', '0', '0', '0' };
			// A team outside A to D sets no digit, so the stored mask is rewritten unchanged.
			switch (team)
			{
				case Teams.A:
					newmask[3] = '1';
					break;
				case Teams.B:
					newmask[2] = '1';
					break;
				case Teams.C:
					newmask[1] = '1';
					break;
				case Teams.D:
					newmask[0] = '1';
					break;
			}

			var mask = string.Empty;
			// Only the first four characters of the old mask are read. Each '1' there is kept, so
			// a team once recorded is never cleared.
			for (var i = 0; i < newmask.Length; i++)
			{
				if (i < bmask.Length)
				{
					char bit = bmask[i];
					if (bit == '1')
					{
						newmask[i] = '1';
					}
				}
				mask += newmask[i];
			}

			var oldval = _teamsPlayed;
			// Parsing drops the leading zeros, so "0011" is stored as 11.
			int.TryParse(mask, out _teamsPlayed);

			if (oldval != 1111 && _teamsPlayed == 1111)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Play_Each_Team);
			}
		}

		/// <summary>
		/// Unlocks at the first and tenth capture and saves at each multiple of ten, so the tenth
		/// capture both unlocks and saves.
		/// </summary>
		public override void ScoreCapture()
		{
			base.ScoreCapture();
			if (FlagCaptures == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Capture_Flag_1);
			}

			if (FlagCaptures == 10)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Capture_Flag_10);
			}

			if (FlagCaptures != 0 && FlagCaptures%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}
		}

		/// <summary>
		/// HillTime is compared right after the base call, so these achievements unlock only if it
		/// lands exactly on 1 and on 100.
		/// </summary>
		public override void ScoreHillTime()
		{
			base.ScoreHillTime();
			if (HillTime == 1)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Hill_Points_1);
			}

			if (HillTime == 100)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Hill_Points_100);
			}

			if (HillTime != 0 && HillTime%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}
		}

		/// <summary>
		/// Saves every ten kills and unlocks at exactly 10, 50 and 100 kills, each once, as Kills
		/// reaches that value.
		/// </summary>
		public override void ScoreKill()
		{
			base.ScoreKill();
			if (Kills != 0 && Kills%10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}

			if (Kills == 10)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Kills_10);
			}

			if (Kills == 50)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Kills_50);
			}

			if (Kills == 100)
			{
				Singleton<StatsManager>.Instance.UnlockAchievement(Achievements.Kills_100);
			}
		}

		/// <summary>
		/// Only saves, at multiples of ten of the shared Kills value; no achievement is checked
		/// here.
		/// </summary>
		public override void ScoreCampaignKill()
		{
			base.ScoreCampaignKill();
			if (Kills != 0 && Kills % 10 == 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}
		}

		/// <summary>
		/// Saves after every boss kill as long as Kills is not zero.
		/// </summary>
		public override void ScoreCampaignBossKill()
		{
			base.ScoreCampaignBossKill();
			if (Kills != 0)
			{
				Singleton<StatsManager>.Instance.SaveUserStats();
			}
		}

		/// <summary>
		/// Saves immediately whenever the campaign level is set.
		/// </summary>
		public override void SetCampaignLevel(int level)
		{
			base.SetCampaignLevel(level);
			Singleton<StatsManager>.Instance.SaveUserStats();
		}
	}
}
