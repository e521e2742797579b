/*
 * A networked energy pickup that bobs in place, is destroyed by the master client once its
 * lifetime runs out, and credits its Amount to the bot that touches it. A pickup starts in
 * OnTriggerEnter2D on the client that owns the touching player, passes through
 * ApplyCollisionLogic, and reaches DisableAndDestroy. That client then forwards the call as a
 * buffered RPC to the other clients. On each client that runs it, the bot's stats are credited and
 * the ball is moved out of play; only the master client removes the network object.
 */
using System;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using UnityEngine;

public class EnergyBehaviour : Photon.MonoBehaviour
{

    public float Amount;
    private CircleCollider2D _circleCollider;
    private float _createdTime;
    private float _angle;

    /// <summary>
    /// Counted from the Time.time recorded in Start; the master client destroys the ball once this
    /// many seconds have passed.
    /// </summary>
    public float timeToLive = 30.0f; //in seconds

    private void Start()
    {
        //Get the Components
        _circleCollider = gameObject.GetComponent<CircleCollider2D>();
        _createdTime = Time.time;
    }

    private void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            //Check the lifetime
            if (Time.time > _createdTime + timeToLive)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        //Animation
        _angle += Time.deltaTime * 180;
        // At 180 degrees per second the angle wraps every two seconds. Each frame nudges the
        // position by sin(angle)*0.005, so the ball drifts up for half the cycle and back down for
        // the other half.
        if (_angle > 360)
            _angle = 0;

        transform.position = new Vector3(transform.position.x, transform.position.y + Mathf.Sin(_angle*Mathf.Deg2Rad)*0.005f, transform.position.z);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // if collider belongs to a bot -> apply the collision logic
        if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Players")) && other.gameObject.tag != "Flamethrower")
        {
            BotBehaviour otherBot = other.gameObject.GetComponent<BotBehaviour>();
            // Only the client that owns this player reacts, so other clients that see the same
            // collision don't report the pickup again.
            if (GameManager.Instance.IsLocalActualPlayer(otherBot.photonView.viewID))
            {
                ApplyCollisionLogic(otherBot);
            }
        }
    }

    public void ApplyCollisionLogic(BotBehaviour otherBot)
    {
        DisableAndDestroy(otherBot.photonView.viewID);
    }

    [RPC]
    public void DisableAndDestroy(int playerPhotonViewId)
    {
        if (GameManager.Instance.IsLocalActualPlayer(playerPhotonViewId))
        {
            // Buffered so that clients joining later also replay the pickup.
            photonView.RPC("DisableAndDestroy", PhotonTargets.OthersBuffered, playerPhotonViewId);
        }
        if (GameManager.Instance.Players.ContainsKey(playerPhotonViewId))
        {
            BotBehaviour bot = GameManager.Instance.Players[playerPhotonViewId].BotBehaviour;
            if (bot != null && bot.Bot != null)
            {
                bot.Bot.Properties.Stats.ScoreEnergyPickup(Mathf.RoundToInt(Amount));
            }
        }

        // Platform stats are only scored during the Match heat, and only for the local main
        // player.
        if (GameManager.Instance.MatchManager != null &&
            GameManager.Instance.MatchManager.CurrentHeat == Heats.Match &&
            GameManager.Instance.LocalActualPlayers.ContainsKey(playerPhotonViewId) &&
            GameManager.Instance.LocalActualPlayers[playerPhotonViewId] != null &&
            GameManager.Instance.LocalActualPlayers[playerPhotonViewId].IsMainPlayer() &&
            StatsManager.Instance != null &&
            StatsManager.Instance.StatsPlatform != null)
        {
            StatsManager.Instance.StatsPlatform.ScoreEnergyPickup(Mathf.RoundToInt(Amount));
        }
        // Pushing z to 5000 takes the ball out of play at once on clients that cannot destroy it
        // themselves.
        transform.position = new Vector3(transform.position.x, transform.position.y, 5000);

        //Destroy the ball
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

}
