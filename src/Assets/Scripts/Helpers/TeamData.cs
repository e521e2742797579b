/*
 * Describes one team in a match: its Teams value, an optional MapTeams value, and runtime-only
 * links to its TeamStats and generator that both serializers skip. The player properties are not
 * stored. Each read filters GameManager.Instance.Players by the team in each bot's stats and
 * builds a new dictionary with the same keys. The results therefore reflect the current roster,
 * but every access runs a fresh query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class TeamData
    {
        private Teams _team;
        /// <summary>
        /// Nullable, so a team may have no map team assigned.
        /// </summary>
        private MapTeams? _mapTeam;

        [NonSerialized, JsonIgnore]
        private TeamStats _teamStats;
        
        [NonSerialized, JsonIgnore]
        private GeneratorBehaviour _generator;

        public TeamData()
        {
        }

        public TeamData(Teams team)
        {
            _team = team;
        }

        public MapTeams? MapTeam
        {
            get { return _mapTeam; }
            set { _mapTeam = value; }
        }

        public Teams Team
        {
            get { return _team; }
            set { _team = value; }
        }

        [XmlIgnore, JsonIgnore]
        public TeamStats TeamStats
        {
            // Created on first read, and later reads return the same instance. A null set through
            // the setter is replaced by a fresh instance on the next read.
            get
            {
                if (_teamStats == null)
                {
                    _teamStats = new TeamStats();
                }

                return _teamStats;
            }
            set { _teamStats = value; }
        }

        [XmlIgnore, JsonIgnore]
        public GeneratorBehaviour Generator
        {
            get { return _generator; }
            set { _generator = value; }
        }

        [XmlIgnore, JsonIgnore]
        public Dictionary<int, PlayerData> Players
        {
            get
            {
                return (from p in GameManager.Instance.Players where p.Value.BotBehaviour.Bot.Properties.Stats.Team == Team select p)
                    .ToDictionary(k => k.Key, v => v.Value);
            }
        }

        /// <summary>
        /// Bots on this team that are local to this client.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Dictionary<int, PlayerData> LocalAIPlayers
        {
            get
            {
                return (from p in GameManager.Instance.Players
                        where (p.Value.BotBehaviour.Bot.Properties.Stats.Team == Team) &&
                              (p.Value.BotBehaviour.Bot.Properties.IsBot) && (p.Value.BotBehaviour.Bot.Properties.IsLocal)
                        select p)
                    .ToDictionary(k => k.Key, v => v.Value);
            }
        }

        /// <summary>
        /// Same as LocalAIPlayers, but leaves out entries flagged IsMiniBot.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Dictionary<int, PlayerData> LocalAIPlayersWithoutMinis
        {
            get
            {
                return (from p in GameManager.Instance.Players
                        where (p.Value.BotBehaviour.Bot.Properties.Stats.Team == Team) &&
                              (p.Value.BotBehaviour.Bot.Properties.IsBot) && !p.Value.BotBehaviour.Bot.Properties.IsMiniBot && (p.Value.BotBehaviour.Bot.Properties.IsLocal)
                        select p)
                    .ToDictionary(k => k.Key, v => v.Value);
            }
        }

        /// <summary>
        /// Team members whose properties mark them as not bots.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Dictionary<int, PlayerData> ActualPlayers
        {
            get
            {
                return (from p in GameManager.Instance.Players where (p.Value.BotBehaviour.Bot.Properties.Stats.Team == Team) && !p.Value.BotBehaviour.Bot.Properties.IsBot
                    select p).ToDictionary(k => k.Key, v => v.Value);
            }
        }

    }
}
