using Assets.Scripts.General;
using UnityEngine;

/// <summary>
/// Networked speed boost. It doubles acceleration for three seconds and then restores the saved
/// values.
/// </summary>
public class SkillSpeedBoost : Photon.MonoBehaviour {
  
    private float delay = 3f;

    private float _spawnTime;
    private bool _malfunctioningAtStart;
    private float _safetyTimeToLive = 10f;
  
    private float _originalAcceleration;
    private float _originalTopSpeed;
    private Assets.Scripts.Bot.MovementNormal _boostedMovement;
  
    private void Awake() {
        _spawnTime = Time.time;
        // The safety lifetime is 3 + 4 = 7 seconds, past the StopBoosting invoke.
        _safetyTimeToLive = delay + 4f;
    
        if (photonView != null && photonView.isMine) {
            var bot = this.transform.parent.parent.GetComponent<BotBehaviour>();
    
            var speedMultiplier = 2f;
    
            // The movement boosted here (an acceleration modifier while one is active) is saved
            // with its values, so they are restored to it even if a malfunction starts or ends.
            _boostedMovement = bot.Bot.Properties.Movement;
            _originalAcceleration = _boostedMovement.Properties.Acceleration;
            _originalTopSpeed = _boostedMovement.Properties.TopSpeed;
      
            bot.Bot.Properties.Movement.Properties.Acceleration = bot.Bot.Properties.Movement.Properties.Acceleration * speedMultiplier;
            // Top speed is derived from the boosted acceleration, not from the old top speed.
            bot.Bot.Properties.Movement.Properties.TopSpeed = bot.Bot.Properties.Movement.Properties.Acceleration / 4f;
            Invoke("StopBoosting", delay);
        }
    }

    private void Update() {
        if (Time.time >= _spawnTime + _safetyTimeToLive && PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    private void StopBoosting() {
        if (photonView != null && photonView.isMine) {
            // This restores the same property set that was saved in Awake.
            _boostedMovement.Properties.Acceleration = _originalAcceleration;
            _boostedMovement.Properties.TopSpeed = _originalTopSpeed;
      
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
