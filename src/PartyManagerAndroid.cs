using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No party features: never host, never in session, and most actions do nothing.
/// </summary>
public class PartyManagerAndroid : Singleton<PartyManagerAndroid>, IPartyManager
{
    
    public GameObject GameObject
    {
        get { return gameObject; }
    }
    
    /// <summary>
    /// Gets or sets the party players.
    /// </summary>
    /// <value>
    /// The party players.
    /// </value>
    public List<PartyPlayer> Players { get; set; }
    
    
    public string Room { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is host.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is host; otherwise, <c>false</c>.
    /// </value>
    public bool IsHost { get { return false; } }

    /// <summary>
    /// Gets a value indicating whether [in session].
    /// </summary>
    /// <value>
    /// <c>true</c> if [in session]; otherwise, <c>false</c>.
    /// </value>
    public bool InSession { get { return false; }  }

    /// <summary>
    /// Gets or sets the type of the game.
    /// </summary>
    /// <value>
    /// The type of the game.
    /// </value>
    public string GameType { get; set; }

    /// <summary>
    /// Gets or sets the region.
    /// </summary>
    /// <value>
    /// The region.
    /// </value>
    public string Region { get; set; }

    public string GetPlayerName(int id = 0)
    {
        // Same text for every id.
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

    /// <summary>
    /// Reloads party
    /// </summary>
    public void Reload()
    {
        // Reload always leaves the party empty; the list is shown only where a party UI exists.
        Players = new List<PartyPlayer>();

        if (Singleton<PartyManager>.Instance.UIManager != null)
        {
            Singleton<PartyManager>.Instance.UIManager.ReloadPlayerList(Players);
        }
    }

    public void UpdateLocalPlayers()
    {
    }


    public void CheckPlayRequirements(System.Action<string> callbackMethod, string parameter)
    {
        // Requirements always pass; the callback runs immediately, before this method returns.
        callbackMethod(parameter);
    }

    public void CheckLocalPlayerRequirements(int playerId, System.Action<string> callbackMethod)
    {
        // Passes the id as a string, which AddLocalPlayer parses back into an int.
        callbackMethod(playerId.ToString());
    }
}
