/*
 * Makes its owner's bot nearly see-through for a fixed time and restores it when the object goes
 * away. Awake reads the owner's view id from instantiation data, fades that bot to 0.1 opacity and
 * schedules UnCloak after 7 seconds. The master client then network-destroys the object, and
 * OnDestroy sets the bot back to full opacity wherever the object is destroyed.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillCloak : Photon.MonoBehaviour {

    private float _startTime;
    private float timePassed;

    private int _ownerPhotonViewId;

    private float targetTransparencyValue = 0.1f;
    private float normalTransparencyValue = 1f;
  
    private float _cloakDuration = 7f;
  
    private float _safetyTimeToLive = 12f;
  
    private void Awake() {
        _startTime = Time.time;

        // The safety lifetime is 7 + 5 = 12 seconds, so Update still removes the object if UnCloak
        // never runs.
        _safetyTimeToLive = _cloakDuration + 5f;

        if (photonView == null || photonView.instantiationData == null) {
            return;
        }
    
        object[] creationData = photonView.instantiationData;
        if (creationData.Length > 0) {
            _ownerPhotonViewId = (int)creationData[0];
        }
    
        SetTransparent(true);
        Invoke("UnCloak", _cloakDuration);
    }

    private void Update() {
        if (Time.time >= _startTime + _safetyTimeToLive && PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    private void UnCloak() {
        if (PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    private void SetTransparent(bool isTransparent) {
        // Nothing happens unless the owner is in Players with a non-null entry and bot, so an
        // unknown owner id is skipped silently.
        if (GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.Players[_ownerPhotonViewId] != null && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour != null) {
            var bot = GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour;
            bot.ChangeColorToTransparency(isTransparent ? this.targetTransparencyValue : this.normalTransparencyValue);
        }
    }

    private void OnDestroy() {
        SetTransparent(false);
    }
}
