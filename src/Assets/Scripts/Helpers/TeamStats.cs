/*
 * Team-wide score counters built on StatsBase, plus a player name and a team tag. Points and score
 * are added only on the Photon master client. Other clients call the same methods, but the values
 * stay unchanged there.
 */
using System.Linq;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Newtonsoft.Json;

namespace Assets.Scripts.Helpers
{
    public class TeamStats : StatsBase
    {
        private string _playerName;
        private Teams _team;

        private TeamData _teamData;

        public TeamStats()
        {
            _teamData = TeamManager.Instance.SelectedTeams.Where(t => t.Team == _team).FirstOrDefault();
        }

        public string PlayerName
        {
            get { return _playerName; }
            set { _playerName = value; }
        }

        public Teams Team
        {
            get { return _team; }
            set { _team = value; }
        }

        private TeamData TeamData
        {
            get { return _teamData; }
            set { _teamData = value; }
        }

        /// <summary>
        /// The default score value is 25. The point counter rises by one and the value is added
        /// through ScoreValue, both only on the master client.
        /// </summary>
        public override void ScorePoint(int scoreValue = 25)
        {
            if (PhotonNetwork.isMasterClient)
            {
                _points++;
            }

            ScoreValue(scoreValue);
        }

        protected override void ScoreValue(int scoreValue)
        {
            if (PhotonNetwork.isMasterClient)
            {
                _score += scoreValue;
            }
        }
    }
}
