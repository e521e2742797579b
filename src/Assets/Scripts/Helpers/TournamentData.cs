/*
 * Holds the state of a local tournament: the team the player picked, its matches and rounds, the
 * current and previous round and match, a score row per team, and a flag for whether stats have
 * been sent. DetermineScores rebuilds the score rows from finished matches. It can therefore be
 * called again after any match ends without counting results twice.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enumerations;

namespace Assets.Scripts.Helpers
{
    public class TournamentData
    {
        private Teams _selectedTeam;
        private List<LocalMatchData> _localMatchesData;
        private List<RoundData> _rounds;
        private LocalMatchData _currentMatch;
        private RoundData _previousRound;
        private RoundData _currentRound;
        private List<LocalTeamScoreData> _localTeamScoreData;
        private bool _statsSent;
        
        public TournamentData()
        {
            _localMatchesData = new List<LocalMatchData>();
            _rounds = new List<RoundData>();
            _localTeamScoreData = new List<LocalTeamScoreData>();
            _statsSent = false;
        }

        /// <summary>
        /// Stores the given lists as they are rather than copying them, so later changes to those
        /// lists show through LocalMatchesData and LocalTeamScoreData.
        /// </summary>
        public TournamentData(Teams selectedTeam, List<LocalMatchData> localMatchesData, List<LocalTeamScoreData> localTeamScoreData)
        {
            _localMatchesData = localMatchesData;
            _selectedTeam = selectedTeam;
            _localTeamScoreData = localTeamScoreData;
            _rounds = new List<RoundData>();
        }

        public LocalMatchData CurrentMatch
        {
            get { return _currentMatch; }
            set { _currentMatch = value; }
        }

        public RoundData PreviousRound
        {
            get { return _previousRound; }
            set { _previousRound = value; }
        }

        public RoundData CurrentRound
        {
            get { return _currentRound; }
            set { _currentRound = value; }
        }

        public List<RoundData> Rounds
        {
            get { return _rounds; }
            set { _rounds = value; }
        }

        public List<LocalTeamScoreData> LocalTeamScoreData
        {
            get { return _localTeamScoreData; }
            set { _localTeamScoreData = value; }
        }

        /// <summary>
        /// Has no setter, so only a constructor replaces the list, though its contents can still
        /// change.
        /// </summary>
        public List<LocalMatchData> LocalMatchesData
        {
            get { return _localMatchesData; }
        }

        public Teams SelectedTeam
        {
            get { return _selectedTeam; }
            set { _selectedTeam = value; }
        }

        public bool StatsSent
        {
            get { return _statsSent; }
            set { _statsSent = value; }
        }

        /// <summary>
        /// Resets every team's wins, losses, ties and score to zero, then counts each finished
        /// match the team played at home or away. A win gives 3 points, a tie (no winner) gives 1
        /// and a loss gives 0. Example: 2 wins, 1 tie and 1 loss give a score of 7. Teams with no
        /// finished matches end at zero, and unfinished matches are ignored.
        /// </summary>
        public void DetermineScores()
        {
            // The query is lazy, so it is evaluated again for each team below against the current
            // match list.
            var completedMatches = _localMatchesData.Where(m => m.Finished);
            if (completedMatches != null)
            {
                foreach (var localTeamScore in this._localTeamScoreData)
                {
                    localTeamScore.Losses = 0;
                    localTeamScore.Score = 0;
                    localTeamScore.Ties = 0;
                    localTeamScore.Wins = 0;
                    var teamResults = completedMatches.Where(m => m.AwayTeam == localTeamScore.Team || m.HomeTeam == localTeamScore.Team);
                    foreach (var matchResult in teamResults)
                    {
                        if (!matchResult.Winner.HasValue)
                        {
                            localTeamScore.Score++;
                            localTeamScore.Ties++;
                        }
                        else if (matchResult.Winner.Value == localTeamScore.Team)
                        {
                            localTeamScore.Score += 3;
                            localTeamScore.Wins++;
                        }
                        else
                        {
                            localTeamScore.Losses++;
                        }
                    }
                }
            }
        }
    }
}
