/*
 * A team-coloured mine that damages an enemy bot that touches it and then explodes, or else
 * expires on its own. Awake reads the owner's view id and looks up the owner's team. On the owner
 * or the master client, Update removes the mine after its lifetime, at a safety deadline, or when
 * the match heat ends or restarts. A trigger on the client that owns the touched bot applies
 * damage and sends DestroyRPC, which plays the explosion on all clients and lets the owner
 * network-destroy the object.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillMine : Photon.MonoBehaviour {
  
    private int _ownerPhotonViewId;
    /// <summary>
    /// Stays null when the owner isn't in Players at spawn, and a null team makes the mine harmless
    /// in OnTriggerEnter2D.
    /// </summary>
    private Assets.Scripts.Enumerations.Teams? _ownerTeam;
  
    private SpriteRenderer _spriteRenderer;
  
    /// <summary>
    /// Null until Awake finishes, and Update skips the lifetime checks while it is null.
    /// </summary>
    private float? _spawnTime;
    private float _timeToLive = 30f;
  
    private float _safetyTimeToLive = 35f;
  
    public float TimeToLive {
        get { return this._timeToLive; }
        // Keeps the safety deadline 5 seconds after the lifetime, so setting 20 gives 25.
        set { this._timeToLive = value; this._safetyTimeToLive = _timeToLive + 5f; }
    }
  
    /// <summary>
    /// Stops DestroyNow from sending the RPC again on later frames while the network destroy is
    /// pending.
    /// </summary>
    private bool isDestroying;
  
    private void Awake() {
        _ownerTeam = null;
    
        if (photonView == null || photonView.instantiationData == null) { return; }
    
        object[] creationData = photonView.instantiationData;
        if (creationData.Length > 0) {
            _ownerPhotonViewId = (int)creationData[0];
            
            if (GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId)) {
                _ownerTeam = GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team;
            }
            
            _spriteRenderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (_ownerTeam == Assets.Scripts.Enumerations.Teams.A) { _spriteRenderer.color = new Color(1f, 0.86f, 0.53f); }
            if (_ownerTeam == Assets.Scripts.Enumerations.Teams.B) { _spriteRenderer.color = new Color(0.72f, 0.09f, 0f); }
            if (_ownerTeam == Assets.Scripts.Enumerations.Teams.C) { _spriteRenderer.color = new Color(0.92f, 0.15f, 1f); }
        }
    
        // Set even when there is no instantiation data, so the lifetime still runs.
        _spawnTime = Time.time;
    }
  
    private void Update() {
        if (photonView.isMine || PhotonNetwork.isMasterClient) {
            if (_spawnTime != null) {
                // Normal expiry goes through DestroyNow, which shows the explosion. The later
                // safety check removes the object from the master client without effects.
                if (Time.time >= _spawnTime + _timeToLive) {
                    DestroyNow();
                }
      
                if (Time.time >= _spawnTime + _safetyTimeToLive) {
                    ForceDestroy();
                }
            }
      
            if (GameManager.Instance.MatchManager != null) {
                if (GameManager.Instance.MatchManager.CurrentHeat == Assets.Scripts.Enumerations.Heats.CoolDown || GameManager.Instance.MatchManager.CurrentHeat == Assets.Scripts.Enumerations.Heats.Transition) {
                    ForceDestroy();
                }

                if (GameManager.Instance.MatchManager.CurrentHeat == Assets.Scripts.Enumerations.Heats.Match) {
                    // Remaining time above MatchDuration minus 0.1 means the Match heat has just
                    // begun, for example 299.95 left of 300. Mines laid before that point are
                    // cleared, except in Survival.
                    if (GameManager.Instance.MatchManager.RemainingTimeInHeat != null && GameManager.Instance.MatchManager.RemainingTimeInHeat > GameManager.Instance.MatchManager.MatchDuration - 0.1d && GameManager.Instance.SelectedGameType != Assets.Scripts.Enumerations.GameTypes.Survival) {
                        ForceDestroy();
                    }
                }
            }
        }
    }

    private void DestroyNow() {
        if (photonView != null && photonView.isMine && !isDestroying) {
            // Sent to all clients so each one plays the explosion, and only the owner then
            // destroys the object.
            photonView.RPC("DestroyRPC", PhotonTargets.All);
            isDestroying = true;
        }
    }
  
    private void ForceDestroy() {
        if (PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }
  
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.tag == "Bot" && coll.gameObject.GetPhotonView() != null && coll.gameObject.GetPhotonView().isMine && GameManager.Instance.Players.ContainsKey(coll.gameObject.GetPhotonView().viewID) && GameManager.Instance.Players[coll.gameObject.GetPhotonView().viewID].BotBehaviour != null) {
            var targetTeam = GameManager.Instance.Players[coll.gameObject.GetPhotonView().viewID].BotBehaviour.Bot.Properties.Stats.Team;

            // Friendly bots, and bots owned by other clients, are ignored because each client
            // handles only its own bots.
            if (_ownerTeam != null && _ownerTeam != targetTeam && coll.gameObject.GetComponent<BotBehaviour>() != null) {
                float damage = 50f;
                if (GameManager.Instance.SelectedGameType == Assets.Scripts.Enumerations.GameTypes.Campaign){
                    // In Campaign the damage is 50 divided by the campaign setting.
                    damage = damage / Assets.Scripts.Settings.CampaignBotDamageDivisionFactor;
                }
                coll.gameObject.GetComponent<BotBehaviour>().Bot.Properties.Status.TakeDamage(damage, coll.gameObject.GetPhotonView().viewID);

                if (GameManager.Instance.MatchManager != null && GameManager.Instance.MatchManager.CurrentHeat == Assets.Scripts.Enumerations.Heats.Match) {
                    // Mines triggered is scored only when the touched bot is this client's local
                    // main player during the Match heat.
                    if (GameManager.Instance.LocalActualPlayers.ContainsKey(coll.gameObject.GetPhotonView().viewID) && GameManager.Instance.LocalActualPlayers[coll.gameObject.GetPhotonView().viewID] != null && GameManager.Instance.LocalActualPlayers[coll.gameObject.GetPhotonView().viewID].IsMainPlayer()) {
                        if (StatsManager.Instance != null && StatsManager.Instance.StatsPlatform != null) {
                            StatsManager.Instance.StatsPlatform.ScoreMinesTriggered();
                        }
                    }
                }

                photonView.RPC("DestroyRPC", PhotonTargets.All);
            }
        }
    }

    [RPC]
    private void DestroyRPC() {
        Instantiate(Resources.Load<GameObject>("Decals/Dirt"), this.transform.position, new Quaternion(0f, 0f, 0f, 0f));
        Instantiate(Resources.Load<GameObject>("Particles/Explosion Small"), this.transform.position, new Quaternion(0f, 0f, 0f, 0f));
    
        // Only the owner can network-destroy the object, so other clients only spawn the effects.
        if (photonView != null && photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
