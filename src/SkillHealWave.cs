/*
 * Heals allies touched by the wave. Awake takes the owner's view id from instantiation data. Each
 * client heals only the bots it owns, so each hit is applied once.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillHealWave : Photon.MonoBehaviour {
  
    private int _ownerPhotonViewId;
  
    private float _healAmount;
  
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
        // Skips the owner's own bot and any bot absent from Players, because both teams are looked
        // up there.
        if (coll.tag == "Bot" && coll.gameObject.GetPhotonView() != null && coll.gameObject.GetPhotonView().isMine && coll.gameObject.GetPhotonView().viewID != _ownerPhotonViewId && GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.Players.ContainsKey(coll.gameObject.GetPhotonView().viewID)) {
            BotBehaviour botBehaviour = coll.gameObject.GetComponent<BotBehaviour>();
            var ownerTeam = GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team;
            var targetTeam = GameManager.Instance.Players[coll.gameObject.GetPhotonView().viewID].BotBehaviour.Bot.Properties.Stats.Team;
            
            if (ownerTeam == targetTeam && !botBehaviour.IsBoss) {
                // The heal is a fifth of the target's spawn health, so 250 gives 50, passed to
                // TakeDamage as a negative amount. Bosses are never healed.
                this._healAmount = botBehaviour.Bot.Properties.Status.Properties.SpawnHealth / 5;
                botBehaviour.Bot.Properties.Status.TakeDamage((-1)*this._healAmount, photonView.viewID);
            }
        }
    }
}
