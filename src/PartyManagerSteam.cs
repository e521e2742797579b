/*
 * Uses a friends-only Steam lobby as the party and turns its members into the Players list that
 * the UI shows. Awake registers the Steam callbacks and reads the command line, and Update keeps
 * asking for a new lobby until one has been entered. OnLobbyEnter stores the lobby id, publishes
 * this client's local player count as member data, rebuilds the list and pushes it to the UI;
 * later chat and data updates rebuild it again. Only the lobby owner can write Room, Region and
 * GameType, and JoinGame reads them to pick a scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Steamworks;

public class PartyManagerSteam : Singleton<PartyManagerSteam>, IPartyManager
{

    public List<PartyPlayer> Players { get; set; }

    public GameObject GameObject
    {
        get { return gameObject; }
    }
    /// <summary>
    /// Nil means no lobby has been entered. Update keeps creating lobbies while it stays Nil, and
    /// LeaveParty sets it back to Nil.
    /// </summary>
    private CSteamID _lobbyID = CSteamID.Nil;
    /// <summary>
    /// Earliest Time.time at which Update may ask for another lobby. It starts at zero, so the
    /// first request goes out almost at once.
    /// </summary>
    private float _lobbyTimeoutTime;
    /// <summary>
    /// These handles are created in Awake only when Steam is initialized; without Steam they stay
    /// null and no lobby events arrive.
    /// </summary>
    protected Callback<GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;
    protected Callback<LobbyCreated_t> m_LobbyCreated;
    protected Callback<LobbyChatUpdate_t> m_LobbyChatUpdate;
    protected Callback<LobbyDataUpdate_t> m_LobbyDataUpdate;
    protected Callback<LobbyEnter_t> m_LobbyEnter;

    protected PartyManagerSteam()
    {
    }

    private void Awake()
    {
        // Players is created before the Steam check so that InSession and the UI still have a list
        // when Steam is not running.
        Players = new List<PartyPlayer>();

		if(SteamManager.Initialized)
		{
			m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create (OnGameLobbyJoinRequested);
			m_LobbyCreated = Callback<LobbyCreated_t>.Create (OnLobbyCreated);
			m_LobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create (OnLobbyChatUpdate);
			m_LobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create (OnLobbyDataUpdate);
			m_LobbyEnter = Callback<LobbyEnter_t>.Create (OnLobbyEnter);
			StatsManagerSteam.Instance.Initialize ();
			StatsManagerSteam.Instance.LoadBaseUserStats ();
			DontDestroyOnLoad (StatsManagerSteam.Instance);

			// The argument that follows "+connect_lobby" is read as a lobby id, so "+connect_lobby
			// 123" joins lobby 123. The break means only the first occurrence is used.
			string[] arguments = Environment.GetCommandLineArgs ();
			bool join_next = false;
			foreach (string argument in arguments) {
				if (join_next) {
					SteamMatchmaking.JoinLobby (new CSteamID ((ulong)Convert.ToInt64 (argument)));
					break;
				}
				if (argument == "+connect_lobby") {
					join_next = true;
				}
			}
			// This second pass sets offline mode for any "+offlineMode" argument, but it only runs
			// when Steam is initialized.
			foreach (string argument in arguments) {
				if (argument == "+offlineMode") {
					Assets.Scripts.Settings.OfflineMode = true;
					Debug.Log ("RUNNING IN OFFLINE MODE");
				}
			}
		}
    }

    private void Update()
    {
        // While no lobby has been entered, this asks for an 8-member friends-only lobby and then
        // waits 5 s before asking again. For example, a request at t=0.1 is repeated after t=5.1
        // if OnLobbyEnter has not stored an id by then.
        if (_lobbyID == CSteamID.Nil && Time.time > _lobbyTimeoutTime)
        {
			if (SteamManager.Initialized) {
				SteamMatchmaking.CreateLobby (ELobbyType.k_ELobbyTypeFriendsOnly, 8);
				_lobbyTimeoutTime = Time.time + 5.0f;
			}
        }
    }

    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
    {
        // An accepted invite joins the friend's lobby, and OnLobbyEnter then replaces _lobbyID.
        SteamMatchmaking.JoinLobby(pCallback.m_steamIDLobby);
    }

    private void OnLobbyCreated(LobbyCreated_t pCallback)
    {
        // Only a failure is logged here; _lobbyID is set only in OnLobbyEnter.
        if (pCallback.m_eResult != EResult.k_EResultOK)
        {
            Debug.Log("STEAM: " + pCallback.m_eResult.ToString());
        }
    }

    private void OnLobbyEnter(LobbyEnter_t pCallback)
    {
        // A lobby that could not be entered (full or gone) is not kept.
        if (pCallback.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
        {
            return;
        }

        // The id has to be stored first, because UpdateLocalPlayers and GeneratePlayerList both
        // address the lobby through _lobbyID.
        _lobbyID = new CSteamID(pCallback.m_ulSteamIDLobby);

        UpdateLocalPlayers();
        GeneratePlayerList();

        if (PartyManager.Instance.UIManager != null)
        {
            PartyManager.Instance.UIManager.ReloadPlayerList(Players);
        }
    }

    private void OnLobbyChatUpdate(LobbyChatUpdate_t pCallback)
    {
        // A member joining or leaving rebuilds the whole list, which is sent to the UI when one is
        // present.
        GeneratePlayerList();
        if (PartyManager.Instance.UIManager != null)
        {
            PartyManager.Instance.UIManager.ReloadPlayerList(Players);
        }
    }

    private void OnLobbyDataUpdate(LobbyDataUpdate_t pCallback)
    {
        // Changes to lobby or member data, such as another member's LocalPlayers count, also
        // rebuild the list.
        GeneratePlayerList();
        if (PartyManager.Instance.UIManager != null)
        {
            PartyManager.Instance.UIManager.ReloadPlayerList(Players);
        }
    }

    /// <summary>
    /// Rebuilt from scratch. Each member is followed by their extra local players, so
    /// member data "LocalPlayers" = 3 gives Name, Name (2), Name (3). A missing or non-numeric value
    /// adds only the member.
    /// </summary>
    private void GeneratePlayerList()
    {
 		// Without Steam the previous list is left as it is.
 		if (!SteamManager.Initialized) {
			return;
		}

        int playerCount = SteamMatchmaking.GetNumLobbyMembers(_lobbyID);

        CSteamID leaderID = SteamMatchmaking.GetLobbyOwner(_lobbyID);

        Players = new List<PartyPlayer>();

        for (int i = 0; i < playerCount; i++)
        {
            CSteamID playerID = SteamMatchmaking.GetLobbyMemberByIndex(_lobbyID, i);
            bool isLeader = false;
            if (playerID == leaderID)
                isLeader = true;

            PartyPlayer newPlayer = new PartyPlayer() { Name = SteamFriends.GetFriendPersonaName(playerID), IsLeader = isLeader, IsLocal = false }; 
            Players.Add(newPlayer);

            string localPlayersData = SteamMatchmaking.GetLobbyMemberData(_lobbyID, playerID, "LocalPlayers");

            int localCount;
            if (!string.IsNullOrEmpty(localPlayersData) && int.TryParse(localPlayersData, out localCount))
            {
                // The count is capped at the lobby's member limit, which is 8 for lobbies created
                // here. A value of 20 therefore becomes 8: the member plus seven extra entries.
                // Zero or a negative value adds no extra entries.
                localCount = Math.Min(localCount, SteamMatchmaking.GetLobbyMemberLimit(_lobbyID));
                for (int l = 1; l < localCount; l++ )
                {
                    PartyPlayer extraPlayer = new PartyPlayer() { Name = newPlayer.Name + " (" + (l + 1) + ")", IsLeader = false, IsLocal = true }; 
                    Players.Add(extraPlayer);
                }
            }
        }
    }

    public void Reload()
    {
        // Does nothing before a lobby has been entered or after LeaveParty.
        if (_lobbyID != CSteamID.Nil)
        {
            if (SteamManager.Initialized)
            {
                GeneratePlayerList();
                if (PartyManager.Instance.UIManager != null)
                {
                    PartyManager.Instance.UIManager.ReloadPlayerList(Players);
                }
            }
        }
    }

    public void UpdateLocalPlayers()
    {
        // The count is published only when a UI manager exists. A count of 1 makes other clients
        // list just this member, with no extra entries.
        if (PartyManager.Instance.UIManager != null)
        {
            if (SteamManager.Initialized)
            {
                // Member data: each member may write its own, where lobby data is the owner's alone.
                SteamMatchmaking.SetLobbyMemberData(_lobbyID, "LocalPlayers", (PartyManager.Instance.LocalPlayers.Count).ToString());
            }
        }
    }
  
    public string Room
    {
        get 
		{
			if (!SteamManager.Initialized) {
				return null;
			}
            return SteamMatchmaking.GetLobbyData(_lobbyID, "Room");
        }
        set 
        {
			if (SteamManager.Initialized)
			{
				// Writes from anyone but the lobby owner are ignored. Setting Room also records
				// the current Photon cloud region, so a room and its region are published
				// together.
				if (SteamMatchmaking.GetLobbyOwner (_lobbyID) == SteamUser.GetSteamID ()) {
					SteamMatchmaking.SetLobbyData (_lobbyID, "Room", value);
					Region = PhotonNetwork.networkingPeer.CloudRegion.ToString ();
				}
			}
        }
    }
    public string Region
    {
        get 
        {
			if (!SteamManager.Initialized) {
				return null;
			}
            return SteamMatchmaking.GetLobbyData(_lobbyID, "Region");
        }
        set 
        {
			if (SteamManager.Initialized)
			{
				if (SteamMatchmaking.GetLobbyOwner (_lobbyID) == SteamUser.GetSteamID ()) {
					SteamMatchmaking.SetLobbyData (_lobbyID, "Region", value);
				}
			}
        }
    }
    /// <summary>
    /// A GameType of "Survival" makes JoinGame load the Survival scene.
    /// </summary>
    public string GameType
    {
        get
        {
			if (!SteamManager.Initialized) {
				return null;
			}
            return SteamMatchmaking.GetLobbyData(_lobbyID, "GameType");
        }
        set 
        {
			if (SteamManager.Initialized)
			{
				if (SteamMatchmaking.GetLobbyOwner (_lobbyID) == SteamUser.GetSteamID ()) {
					SteamMatchmaking.SetLobbyData (_lobbyID, "GameType", value);
				}
			}
        }
    }
    public bool IsHost
    {
        get 
        {
			if(SteamManager.Initialized)
			{
				if(SteamMatchmaking.GetLobbyOwner(_lobbyID) == SteamUser.GetSteamID())
				{
					return true;
				}
			}
			return false;
        }
    }
    public bool InSession
    {
        get 
        {
            // This counts list entries, not lobby members. One member with LocalPlayers = 2 gives
            // two entries and so counts as in session.
            if (Players.Count > 1)
            {
                return true;
            }
            return false;
        }
    }

    public void JoinGame()
    {
        // A null or empty Room means there is nothing to join. Otherwise the room name is saved
        // under "Selected Game", and any GameType other than "Survival", including null, loads
        // "Level".
        if (!string.IsNullOrEmpty(Room))
        {
            PlayerPrefs.SetString("Selected Game", Room);
            if (GameType == "Survival")
            {
                Application.LoadLevel("Survival");
            }
            else
            {
                Application.LoadLevel("Level");
            }
        }
    }
    public void LeaveParty()
    {
		if (!SteamManager.Initialized) {
			return;
		}
        // Once the id is back to Nil, Update starts creating a new lobby when its timer next
        // allows.
        SteamMatchmaking.LeaveLobby(_lobbyID);
        _lobbyID = CSteamID.Nil;
    }
    public void InviteFriend()
    {
		if (!SteamManager.Initialized) {
			return;
		}
        // Friends who accept the overlay invite arrive through OnGameLobbyJoinRequested.
        SteamFriends.ActivateGameOverlay("LobbyInvite");
    }
    public string GetPlayerName(int id)
    {
		// Without Steam the localized "unknown player" term is returned. An id of 0 gives the
		// plain persona name; other ids get a suffix showing their index in LocalPlayers, or the
		// id itself when it is not listed. For example, LocalPlayers [0, 3] with id 3 gives "Name
		// (1)".
		string playerName = I2.Loc.LocalizationManager.GetTermTranslation ("unknown player", false);
		if (SteamManager.Initialized) {
			playerName = SteamFriends.GetPersonaName ();
			int lp = PartyManager.Instance.LocalPlayers.IndexOf(id);
			if(lp == -1)
				lp = id;
			if(id != 0)
				playerName += " (" + lp + ")";
		}
		return playerName;
    }
    /// <summary>
    /// No checks are made on Steam; the callback runs at once, synchronously.
    /// </summary>
    public void CheckPlayRequirements(Action<string> callbackMethod, string parameter)
    {
        callbackMethod.Invoke(parameter);
    }
    public void CheckLocalPlayerRequirements(int playerId, Action<string> callbackMethod)
    {
        callbackMethod.Invoke(playerId.ToString());
    }
}
