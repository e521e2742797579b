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
  
    private void Awake() {
        _spawnTime = Time.time;
        // The safety lifetime is 3 + 4 = 7 seconds, past the StopBoosting invoke.
        _safetyTimeToLive = delay + 4f;
    
        if (photonView != null && photonView.isMine) {
            var bot = this.transform.parent.parent.GetComponent<BotBehaviour>();
    
            var speedMultiplier = 2f;
    
            // With an acceleration modifier active, the original properties are what is saved and
            // restored.
            if (bot.Bot.Properties.Movement.GetType() == typeof(Assets.Scripts.Bot.MovementAccelerationModifier)) {
                _originalAcceleration = bot.Bot.OriginalProperties.Movement.Properties.Acceleration;
                _originalTopSpeed = bot.Bot.OriginalProperties.Movement.Properties.TopSpeed;
            } else {
                _originalAcceleration = bot.Bot.Properties.Movement.Properties.Acceleration;
                _originalTopSpeed = bot.Bot.Properties.Movement.Properties.TopSpeed;
            }
      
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
            var bot = this.transform.parent.parent.GetComponent<BotBehaviour>();
      
            // This must restore the same property set that was saved in Awake.
            if (bot.Bot.Properties.Movement.GetType() == typeof(Assets.Scripts.Bot.MovementAccelerationModifier)) {
                bot.Bot.OriginalProperties.Movement.Properties.Acceleration = _originalAcceleration;
                bot.Bot.OriginalProperties.Movement.Properties.TopSpeed = _originalTopSpeed;
            } else {
                bot.Bot.Properties.Movement.Properties.Acceleration = _originalAcceleration;
                bot.Bot.Properties.Movement.Properties.TopSpeed = _originalTopSpeed;
            }
      
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
