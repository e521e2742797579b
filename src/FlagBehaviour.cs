using System.Collections.Generic;
using System.Linq;
using assets.Scripts.Helpers;
using Assets.Scripts.bot.Objectives;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using UnityEngine;

/// <summary>
/// A team's flag, placed by MapManager.LoadFlags on the team's flag area (the instantiation data
/// holds its Team and MapTeam). The owner of an enemy bot touching it has it carried; the flag drops
/// where its carrier dies, a team mate touching it there returns it, and the carrier's own flag
/// area captures it (FlagAreaBehaviour).
/// </summary>
public class FlagBehaviour : Photon.MonoBehaviour
{
    private FlagData _flag;
    private Collider2D _collider;
    private int _carrierId;
    private bool _dropped;

    private void Awake()
    {
        var data = photonView.instantiationData;
        var info = GetComponent<FlagInfo>();
        info.Team = (Teams)SerializationHelper.Instance.Deserialize((string)data[0], typeof(Teams));
        info.MapTeam = (MapTeams)SerializationHelper.Instance.Deserialize((string)data[1], typeof(MapTeams));
        _collider = GetComponent<Collider2D>();
        _flag = new FlagData { FlagGameObject = gameObject, Info = info, FlagBehaviour = this, FlagAreaGameObject = MapManager.Instance.FlagAreas[info.MapTeam] };
        _flag.FlagAreaGameObject.GetComponent<FlagAreaBehaviour>().CurrentFlag = _flag;
        MapManager.Instance.SelectedFlags[info.Team] = _flag;
    }

    /// <summary>
    /// The flag follows its carrier, and drops where the carrier died or left.
    /// </summary>
    private void Update()
    {
        if (_flag.Info.Carrier == null)
        {
            return;
        }

        var carrier = _flag.Info.Carrier.BotBehaviour;
        if (carrier != null && carrier.Bot.Properties.Alive)
        {
            transform.position = carrier.transform.position;
            return;
        }

        SetCarrier(null);
        _dropped = true;
        foreach (var screen in LocalScreens())
        {
            screen.AddFlagDropMessage(_carrierId, _flag.Info.Team);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "Bot" || !other.gameObject.GetPhotonView().isMine || _flag.Info.Carrier != null)
        {
            return;
        }

        var bot = other.GetComponent<BotBehaviour>().Bot.Properties;
        if (bot.Alive && bot.Stats.Team != _flag.Info.Team && ((ObjectiveCTF)bot.Objective).Flag == null)
        {
            photonView.RPC("PickUp", PhotonTargets.All, other.gameObject.GetPhotonView().viewID);
        }
        else if (bot.Alive && bot.Stats.Team == _flag.Info.Team && _dropped)
        {
            photonView.RPC("ReturnFlag", PhotonTargets.All, other.gameObject.GetPhotonView().viewID);
        }
    }

    [RPC]
    private void PickUp(int botPhotonViewId)
    {
        var carrier = GameManager.Instance.Players[botPhotonViewId];
        SetCarrier(carrier);
        _carrierId = botPhotonViewId;
        _dropped = false;
        carrier.BotBehaviour.Bot.Properties.Stats.ScoreFlagPickup();
        foreach (var screen in LocalScreens())
        {
            screen.AddFlagPickupMessage(botPhotonViewId, _flag.Info.Team);
        }
    }

    [RPC]
    private void ReturnFlag(int botPhotonViewId)
    {
        GameManager.Instance.Players[botPhotonViewId].BotBehaviour.Bot.Properties.Stats.ScoreFlagReturn();
        PutAt(_flag.FlagAreaGameObject.transform.position, _flag.FlagAreaGameObject.transform.rotation);
        foreach (var screen in LocalScreens())
        {
            screen.AddFlagReturnMessage(botPhotonViewId, _flag.Info.Team);
        }
    }

    /// <summary>
    /// Credits the capture and a point to capturedById's player and puts the flag at the given place;
    /// sendToOthers also runs it on the other clients (each client's flag area captures on its own).
    /// </summary>
    [RPC]
    public void CaptureFlag(int capturedById, Vector3 position, Quaternion rotation, bool sendToOthers)
    {
        if (sendToOthers)
        {
            photonView.RPC("CaptureFlag", PhotonTargets.Others, capturedById, position, rotation, false);
        }

        SetCarrier(null);
        PutAt(position, rotation);
        var stats = GameManager.Instance.Players[capturedById].BotBehaviour.Bot.Properties.Stats;
        stats.ScoreCapture();
        stats.ScorePoint();
        foreach (var screen in LocalScreens())
        {
            screen.AddFlagCaptureMessage(capturedById, _flag.Info.Team);
        }
    }

    private void PutAt(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        _dropped = false;
    }

    /// <summary>
    /// Sets the carrier and its objective (the previous one's is cleared); a carried flag is not
    /// touched, so only its carrier counts at a flag area.
    /// </summary>
    private void SetCarrier(PlayerData carrier)
    {
        var previous = _flag.Info.Carrier;
        if (previous != null && previous.BotBehaviour != null)
        {
            ((ObjectiveCTF)previous.BotBehaviour.Bot.Properties.Objective).Flag = null;
        }

        if (carrier != null)
        {
            ((ObjectiveCTF)carrier.BotBehaviour.Bot.Properties.Objective).Flag = _flag;
        }

        _flag.Info.Carrier = carrier;
        _collider.enabled = carrier == null;
    }

    private static List<ScreenManager> LocalScreens()
    {
        return GameManager.Instance.LocalActualPlayers.Values.Where(p => p.BotBehaviour.HudManager != null)
            .Select(p => p.BotBehaviour.HudManager.ScreenManager).ToList();
    }
}
