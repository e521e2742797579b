using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using UnityEngine;

/// <summary>
/// The king-of-the-hill area spawned on the map; it becomes the map's current hill. Once a second of
/// the match heat, the master credits each bot standing in it and each team with a bot on it.
/// </summary>
public class HillBehaviour : Photon.MonoBehaviour
{
    private readonly HashSet<BotBehaviour> _bots = new HashSet<BotBehaviour>();

    private void Awake()
    {
        MapManager.Instance.Hill = this;
    }

    private void Start()
    {
        InvokeRepeating("ScoreHillTime", 1f, 1f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var bot = other.GetComponent<BotBehaviour>();
        if (bot != null)
        {
            _bots.Add(bot);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        _bots.Remove(other.GetComponent<BotBehaviour>());
    }

    private void ScoreHillTime()
    {
        var matchManager = GameManager.Instance.MatchManager;
        if (!PhotonNetwork.isMasterClient || matchManager == null || matchManager.CurrentHeat != Heats.Match)
        {
            return;
        }

        // Destroyed bots compare equal to null; dead ones hold nothing.
        var bots = _bots.Where(b => b != null && b.Bot != null && b.Bot.Properties.Alive).ToList();
        foreach (var bot in bots)
        {
            bot.Bot.Properties.Stats.ScoreHillTime();

            // Platform stats count only the main local player, as for energy pickups.
            PlayerData player;
            if (GameManager.Instance.LocalActualPlayers.TryGetValue(bot.photonView.viewID, out player) && player != null && player.IsMainPlayer()
                && StatsManager.Instance != null && StatsManager.Instance.StatsPlatform != null)
            {
                StatsManager.Instance.StatsPlatform.ScoreHillTime();
            }
        }

        // Stats.ScoreHillTime does not pass on to the team, so the hill counts each team once.
        foreach (var team in bots.Select(b => b.Bot.Properties.Stats.TeamData).Where(t => t != null).Distinct())
        {
            team.TeamStats.ScoreHillTime();
        }
    }
}
