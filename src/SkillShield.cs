/*
 * Tags a shield with its owner's view id and moves it to a per-team physics layer. Awake takes the
 * id from instantiation data and builds the layer name from "Shield" plus the owner's team, so a
 * layer with that name must exist for each team. OwnerPhotonViewId stays 0 when no data arrives.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillShield : Photon.MonoBehaviour {

    private int _ownerPhotonViewId;

    public int OwnerPhotonViewId {
        get { return _ownerPhotonViewId; }
    }

    private void Awake() {
        if (photonView == null || photonView.instantiationData == null) {
            return;
        }
    
        object[] creationData = photonView.instantiationData;
        if (creationData.Length > 0) {
            _ownerPhotonViewId = (int) creationData[0];
        }

        if (GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId)) {
            var ownerPlayerData = GameManager.Instance.Players[_ownerPhotonViewId];
            this.gameObject.layer = LayerMask.NameToLayer("Shield" + ownerPlayerData.BotBehaviour.Bot.Properties.Stats.Team);
        }
    }

    private void Start() {

    }

    private void Update() {
    
    }
}
