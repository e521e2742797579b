/*
 * Implements IPartyManager with fixed answers: there is never a host or a session, Room is always
 * empty, and join, leave, invite and UpdateLocalPlayers do nothing. Reload only clears the list
 * and pushes it to the UI, and the requirement checks pass straight through to their callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PartyManagerXB1 : Singleton<PartyManagerXB1>, IPartyManager
{

    public GameObject GameObject
    {
        get { return gameObject; }
    }
    public List<PartyPlayer> Players { get; set; }
    public string Room
    {
        get
        {
            return string.Empty; 
        }
        set
        {
        }
    }
    public bool IsHost
    {
        get { return false; }
    }
    public bool InSession
    {
        get { return false; }
    }

	public string GameType { get; set; }  
    public string Region { get; set; }

    public string GetPlayerName(int id = 0)
    {
        return "unkown player";
    }
    public void InviteFriend()
    {
    }
    public void JoinGame()
    {
    }
    public void LeaveParty()
    {
    }
    public void Reload()
    {
        // Players is assigned nowhere else in this class, so it stays null until Reload runs or a
        // caller sets it.
        Players = new List<PartyPlayer>();
        if (PartyManager.Instance.UIManager != null)
        {
            PartyManager.Instance.UIManager.ReloadPlayerList(Players);
        }
    }
    public void UpdateLocalPlayers()
    {
    }
    public void CheckPlayRequirements(Action<string> callbackMethod, string parameter)
    {
        callbackMethod.Invoke(parameter);
    }
    public void CheckLocalPlayerRequirements(int playerId, Action<string> callbackMethod)
    {
        callbackMethod.Invoke(playerId.ToString());
    }
}
