/*
 * Disables enemy bots that touch the pulse and credits the caster's local main player with a
 * score. Awake takes the owner's view id from instantiation data. Each client handles trigger
 * entries itself and applies the malfunction only to bots it owns, so each bot is affected once
 * across the network. The teams of both owner and target come from GameManager.Instance.Players,
 * so bots missing from it are ignored.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillEMP : Photon.MonoBehaviour {
  
    private int _ownerPhotonViewId;
  
    private void Awake() {
        if (photonView == null || photonView.instantiationData == null) {
            return;
        }
    
        object[] creationData = photonView.instantiationData;
        if (creationData.Length > 0) {
            _ownerPhotonViewId = (int)creationData[0];
        }
    }
  
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.tag == "Bot" && coll.gameObject.GetPhotonView() != null) {
            // Only the client that owns the touched bot acts, and the owner's own bot is excluded.
            if (coll.gameObject.GetPhotonView().isMine && coll.gameObject.GetPhotonView().viewID != _ownerPhotonViewId && GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.Players.ContainsKey(coll.gameObject.GetPhotonView().viewID)) {
                BotBehaviour botBehaviour = coll.gameObject.GetComponent<BotBehaviour>();
                var ownerTeam = GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team;
                var targetTeam = GameManager.Instance.Players[coll.gameObject.GetPhotonView().viewID].BotBehaviour.Bot.Properties.Stats.Team;
                
                // Bosses and bots that already carry a malfunction are left alone, so repeated
                // contacts don't restart it.
                if (ownerTeam != targetTeam && !botBehaviour.IsBoss && botBehaviour.Bot.Properties.Malfunction == null) {
                    botBehaviour.Bot.Properties.Status.Malfunction();
                }
            }
      
            // The score check runs for any enemy bot entering, owned or not, but only during the
            // Match heat.
            var hitId = coll.gameObject.GetPhotonView().viewID;
            if (GameManager.Instance.MatchManager != null && GameManager.Instance.MatchManager.CurrentHeat == Assets.Scripts.Enumerations.Heats.Match
                && GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.Players.ContainsKey(hitId)
                && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team != GameManager.Instance.Players[hitId].BotBehaviour.Bot.Properties.Stats.Team) {
                // The score goes only to the client on which the owner is a local main player.
                if (GameManager.Instance.LocalActualPlayers.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.LocalActualPlayers[_ownerPhotonViewId] != null && GameManager.Instance.LocalActualPlayers[_ownerPhotonViewId].IsMainPlayer()) {
                    if (StatsManager.Instance != null && StatsManager.Instance.StatsPlatform != null) {
                        StatsManager.Instance.StatsPlatform.ScoreEmp();
                    }
                }
            }
        }
    }
}
