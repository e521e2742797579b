/*
 * Serializable record of one team's name, points and score. The parameterless constructor leaves
 * them null and zero and is the form XmlSerializer needs; the other fills all three at once.
 */
using System;

namespace Assets.Scripts.Helpers
{
    [Serializable]
    public class SimpleTeamStats
    {
        private string _team;
        private int _points;
        private int _score;

        public SimpleTeamStats() { }

        public SimpleTeamStats(string team, int points, int score)
        {
            _team = team;
            _points = points;
            _score = score;
        }

        public int Score
        {
            get { return _score; }
            set { _score = value; }
        }

        public int Points
        {
            get { return _points; }
            set { _points = value; }
        }

        public string Team 
        { 
            get { return _team; } 
            set { _team = value; } 
        }
    }
}
