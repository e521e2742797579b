/*
 * Adds a name, a team and that team's TeamData to the per-player counters of StatsBase. Each
 * scoring event is forwarded to the team's own stats, so player and team totals rise together. The
 * team link is looked up in the constructor and again only when SetTeamData is called.
 */
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using System.Linq;

namespace Assets.Scripts.Helpers
{
	public class Stats : StatsBase
	{
		private string _playerName;
		private Teams _team;
		private TeamData _teamData;

		public Stats()
		{
			// At construction _team still holds the enum's default, so this finds the team with
			// that value; after Team changes, SetTeamData must be called again or events keep
			// going to the old team.
			SetTeamData();
		}

		public string PlayerName
		{
			get { return _playerName; }
			set
			{
				_playerName = value;
				// Names on the AI name list skip the profanity filter; any other name is passed to
				// it with this whole object.
				if (!GameManager.Instance.AiNames.Contains(_playerName))
				{
					Singleton<ProfanityFilter>.Instance.SanitizePlayerName(this);
				}
			}
		}

		/// <summary>
		/// Writes the field directly, so the filter can store its result without going back through
		/// the PlayerName setter.
		/// </summary>
		public void SetSantizedPlayerName(string name)
		{
			_playerName = name;
		}

		public Teams Team
		{
			get { return _team; }
			set { _team = value; }
		}

		public TeamData TeamData
		{
			get { return _teamData; }
			set { _teamData = value; }
		}

		public void SetTeamData()
		{
			_teamData =
				TeamManager.Instance.SelectedTeams.Where(t => t.Team == _team)
					.FirstOrDefault();
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void ScoreKill()
		{
			base.ScoreKill();

			// When no selected team matched, _teamData is null and the event counts only for the
			// player.
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreKill();
			}
		}

		public override void ScoreDeath()
		{
			base.ScoreDeath();
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreDeath();
			}
		}

		public override void ScoreSuicide()
		{
			base.ScoreSuicide();
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreSuicide();
			}
		}

		public override void ScorePoint(int scoreValue = 25)
		{
			base.ScorePoint(scoreValue);
			if (_teamData != null)
			{
				_teamData.TeamStats.ScorePoint(scoreValue);
			}
		}

		public override void ScoreFlagPickup()
		{
			base.ScoreFlagPickup();
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreFlagPickup();
			}
		}

		public override void ScoreFlagReturn()
		{
			base.ScoreFlagReturn();
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreFlagReturn();
			}
		}

		public override void ScoreCapture()
		{
			base.ScoreCapture();
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreCapture();
			}
		}

		public override void ScoreEnergyPickup(int amount)
		{
			base.ScoreEnergyPickup(amount);
			if (_teamData != null)
			{
				_teamData.TeamStats.ScoreEnergyPickup(amount);
			}
		}

		/// <summary>
		/// Hill time is counted only for the player; no team total changes.
		/// </summary>
		public override void ScoreHillTime()
		{
			base.ScoreHillTime();
		}
	}
}
