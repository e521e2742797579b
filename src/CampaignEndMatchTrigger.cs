/*
 * On the master client in a campaign game, counts the friendly-team bots (the team mapped to
 * MapTeams.One) inside this trigger, adding one on enter and subtracting one on exit. Update
 * compares that count with the number of friendly players and, once all of them are inside, ends
 * the campaign level a single time.
 */
using System;
using System.Timers;
using Assets.Scripts.Bot;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using System.Linq;
using UnityEngine;

/// <summary>
/// Ends the campaign level once every friendly bot stands on the trigger.
/// </summary>
public class CampaignEndMatchTrigger : MonoBehaviour
{
	int _playersOnTrigger = 0;
	
	Teams _friendlyTeam;
	Teams _enemyTeam;
	
	bool _triggered;

	void Start()
	{
		if (TeamManager.Instance != null && TeamManager.Instance.SelectedTeams != null)
		{
			// Get the data for the teams.
			_friendlyTeam = (TeamManager.Instance.SelectedTeams
				.Where(x => x.MapTeam == MapTeams.One)).FirstOrDefault().Team;
			
			_enemyTeam = (TeamManager.Instance.SelectedTeams
				.Where(x => x.MapTeam == MapTeams.Two)).FirstOrDefault().Team;
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "Bot")
		{
			// Counting happens only on the master client, the same client on which Update acts, so
			// the count only changes there.
			if (GameManager.Instance.SelectedGameType == GameTypes.Campaign
				&& PhotonNetwork.isMasterClient)
			{
				BotBehaviour behaviour = collider.GetComponent<BotBehaviour>();

				if (behaviour != null && behaviour.Bot.Properties.Stats.Team == _friendlyTeam)
				{
					_playersOnTrigger++;
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.tag == "Bot")
		{
			if (GameManager.Instance.SelectedGameType == GameTypes.Campaign
				&& PhotonNetwork.isMasterClient)
			{
				BotBehaviour behaviour = collider.GetComponent<BotBehaviour>();

				if (behaviour != null && behaviour.Bot.Properties.Stats.Team == _friendlyTeam)
				{
					_playersOnTrigger--;
				}
			}
		}
	}

	void Update()
	{
		if (!_triggered)
		{
			if (PhotonNetwork.isMasterClient)
			{
				int teamCount = GameManager.Instance.Players
                    .Where(x => x.Value.BotBehaviour.Bot.Properties.Stats.Team == _friendlyTeam).Count();

				// With three friendly players, the third to enter makes the count 3 and ends the
				// level. The non-zero check stops a team with no players from ending the level at
				// once.
				if (_playersOnTrigger >= teamCount && _playersOnTrigger != 0)
				{
					CampaignMatchManager matchManager
					        = (CampaignMatchManager)GameManager.Instance.MatchManager;
					
					matchManager.EndCampaignLevel("LEVEL COMPLETE");
					// Setting the flag stops Update from calling EndCampaignLevel again on later
					// frames.
					_triggered = true;
				}
			}
		}
	}
}
