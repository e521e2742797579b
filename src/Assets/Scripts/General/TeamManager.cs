using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// Team selection singleton.
    /// </summary>
    public class TeamManager : MonoBehaviour
    {
        private static readonly string[] Colors = { "YELLOW", "RED", "PURPLE", "BLUE" };
        private List<TeamData> _selectedTeams = new List<TeamData>();
        private readonly List<TeamData> _availableTeams = new List<TeamData> { new TeamData(Teams.A), new TeamData(Teams.B), new TeamData(Teams.C), new TeamData(Teams.D) };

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
        /// The team's colour name in the current language: A yellow, B red, C purple, D blue.
        /// </summary>
        public string TeamToColor(Teams team)
        {
            return LocalizationManager.GetTermTranslation(Colors[(int)team]);
        }
    }
}
