/*
 * Keeps a player's match counters and a running score. Each scoring event has a virtual method
 * that bumps its counter and, for most events, adds a fixed amount to _score through ScoreValue.
 * Subclasses override the events to add side effects, and the constructor calls Reset so every
 * counter starts at zero.
 */
using Assets.Scripts.Abstracts;

namespace Assets.Scripts.Helpers
{
	public class StatsBase : PropertiesBase
	{
		public StatsBase()
		{
			// Reset is virtual, so this call runs a subclass override before the subclass
			// constructor body has run.
			Reset();
		}

		protected int _score;
		private int _kills;
		private int _deaths;
		private int _suicides;
		protected int _points;
		private int _flagCaptures;
		private int _flagReturns;
		private int _flagPickups;
		private int _energyPickedUp;
		private int _hillTime;
		private int _campaignLevel;

		public int Score
		{
			get { return _score; }
			set
			{
				_score = value;
			}
		}

		public int Kills
		{
			get { return _kills; }
			set { _kills = value; }
		}

		public int Deaths
		{
			get { return _deaths; }
			set { _deaths = value; }
		}

		public int Suicides
		{
			get { return _suicides; }
			set { _suicides = value; }
		}

		public int Points
		{
			get { return _points; }
			set { _points = value; }
		}

		public int FlagReturns
		{
			get { return _flagReturns; }
			set { _flagReturns = value; }
		}

		public int FlagPickups
		{
			get { return _flagPickups; }
			set { _flagPickups = value; }
		}

		public int FlagCaptures
		{
			get { return _flagCaptures; }
			set { _flagCaptures = value; }
		}

		public int EnergyPickedUp
		{
			get { return _energyPickedUp; }
			set { _energyPickedUp = value; }
		}

		public int HillTime
		{
			get { return _hillTime; }
			set { _hillTime = value; }
		}

		public int CampaignLevel
		{
			get { return _campaignLevel; }
			set { _campaignLevel = value; }
		}

		public virtual void Reset()
		{
			_score = 0;
			_kills = 0;
			_deaths = 0;
			_suicides = 0;
			_points = 0;
			_flagCaptures = 0;
			_flagReturns = 0;
			_flagPickups = 0;
			_energyPickedUp = 0;
			_hillTime = 0;
			// The campaign level is cleared together with the match counters.
			_campaignLevel = 0;
		}

		/// <summary>
		/// A kill is worth 10, so two kills and one flag pickup give Kills 2 and Score 25.
		/// </summary>
		public virtual void ScoreKill()
		{
			_kills++;
			ScoreValue(10);
		}


		public virtual void ScoreCampaignKill()
		{
			_kills++;
			ScoreValue(5);
		}

		public virtual void ScoreCampaignBossKill()
		{
			_kills++;
			ScoreValue(200);
		}

		public virtual void ScoreDeath()
		{
			_deaths++;
		}

		public virtual void ScoreSuicide()
		{
			_suicides++;
		}

		/// <summary>
		/// Each call adds one to Points however large the value is: ScorePoint(50) adds 1 to Points
		/// and 50 to Score.
		/// </summary>
		public virtual void ScorePoint(int scoreValue = 25)
		{
			_points++;
			ScoreValue(scoreValue);
		}

		/// <summary>
		/// Every payout goes through here, so overriding it changes the reward of all scoring
		/// events at once.
		/// </summary>
		protected virtual void ScoreValue(int scoreValue)
		{
			_score += scoreValue;
		}

		public virtual void ScoreFlagPickup()
		{
			_flagPickups++;
			ScoreValue(5);
		}

		public virtual void ScoreFlagReturn()
		{
			_flagReturns++;
			ScoreValue(5);
		}

		/// <summary>
		/// Captures and energy pickups change only their own counters, never _score.
		/// </summary>
		public virtual void ScoreCapture()
		{
			_flagCaptures++;
		}

		public virtual void ScoreEnergyPickup(int amount)
		{
			_energyPickedUp += amount;
		}

		public virtual void ScoreHillTime()
		{
			_hillTime++;
			ScoreValue(1);
		}

		public virtual void SetCampaignLevel(int level)
		{
			_campaignLevel = level;
		}
	}
}
