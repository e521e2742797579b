using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// Team selection singleton.
    /// </summary>
    public class TeamManager : MonoBehaviour
    {
        private List<TeamData> _selectedTeams = new List<TeamData>();
        private readonly List<TeamData> _availableTeams = new List<TeamData>();

        public static TeamManager Instance { get; private set; }

        /// <summary>
        /// Teams in the current match.
        /// </summary>
        public List<TeamData> SelectedTeams
        {
            get { return _selectedTeams; }
            set { _selectedTeams = value; }
        }

        /// <summary>
        /// Teams available to choose.
        /// </summary>
        public List<TeamData> AvailableTeams
        {
            get { return _availableTeams; }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The display name of a team.
        /// </summary>
        public string TeamToColor(Teams team)
        {
            return team.ToString();
        }
    }
}
