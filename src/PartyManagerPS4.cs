/*
 * Wraps the PS4 NP toolkit's matching, messaging and Plus-check calls as a party manager
 * singleton. Awake starts the toolkit, hooks session, invite and Plus events, and registers four
 * session attribute definitions, and Update pumps the toolkit once per frame. Session data is not
 * cached: Room, GameType and Region read attributes from the current Matching session, and their
 * setters start host-only coroutines that write one attribute each and retry after 5 seconds on
 * failure. Session events rebuild Players from the members and each member's serialized
 * split-screen names, and republish this machine's names. Plus checks keep pending user IDs in a
 * list that OnCheckPlusResult empties, and Update fires the stored callback once it is empty.
 */
using assets.Scripts.Helpers;
using Assets.Scripts;
using I2.Loc;
using Newtonsoft.Json;
using Rewired;
using Sony.NP;
using Sony.NP.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only invite and Plus-check progress is held in fields; session membership and attributes are
/// fetched from Matching on each access.
/// </summary>
public class PartyManagerPS4 : Singleton<PartyManagerPS4>, IPartyManager
{
    /// <summary>
    /// Set by InviteFriend when no session exists yet, so OnMatchingCreatedSession sends the invite
    /// after creation and then clears it.
    /// </summary>
    bool _inviteFriendAfterSessionCreated = false;
    /// <summary>
    /// Latches once the mouse has been removed from every Rewired player, so the removal runs a
    /// single time.
    /// </summary>
    bool _mouseDisabled = false;
    /// <summary>
    /// True from CheckPlus until Update fires the callback or OnCheckPlusResult gets a failing
    /// result.
    /// </summary>
    bool _checkPlusBusy = false;

    /// <summary>
    /// Callback and its argument are stored so Update can invoke them later, when all pending
    /// results have passed.
    /// </summary>
    Action<string> _checkPlusCallbackMethod;
    string _checkPlusCallbackParameter;
    /// <summary>
    /// User IDs still awaiting a passing Plus result; each passing result removes one entry.
    /// </summary>
    List<int> _checkPlusPlayers = new List<int>();

    /// <summary>
    /// Protected, so outside code cannot call new on this class directly.
    /// </summary>
    protected PartyManagerPS4() { }

    /// <summary>
    /// Replaced with a new list, not mutated, each time RequestPartyMemberList runs; Awake starts
    /// it empty.
    /// </summary>
    public List<PartyPlayer> Players { get; set; }
    public GameObject GameObject
    {
        get 
        { 
            return gameObject; 
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Calls PollControllers by name after 1 second and then every 3 seconds.
        InvokeRepeating("PollControllers", 1.0f, 3.0f);

        Players = new List<PartyPlayer>();

        // Initialize Library for PS4.
        int np_Initialize_Flag = Main.kNpToolkitCreate_CacheTrophyIcons;
        // Initialized ahead of the session image, event hooks and attribute setup that follow.
        Main.Initialize(np_Initialize_Flag);

        //Set the Session Image
        string sessionImagePath = Application.streamingAssetsPath + "/PS4SessionImage.jpg";
        Main.SetSessionImage(sessionImagePath);

        // setup our event handlers
        Main.OnNPInitialized += OnNPInitialized;
        Matching.OnCreatedSession += OnMatchingCreatedSession;
        Matching.OnJoinedSession += OnMatchingJoinedSession;
        Matching.OnUpdatedSession += OnMatchingUpdatedSession;
        Matching.OnLeftSession += OnMatchingLeftSession;
        Matching.OnSessionError += OnSessionError;
        Matching.OnJoinInvalidSession += OnMatchingJoinInvalidSession;
        Matching.OnSessionDestroyed += OnMatchingSessionDestroyed;

        // Messaging Callbacks
        Messaging.OnMessageSessionInviteAccepted += OnMessageSessionInviteAccepted;
        Messaging.OnMessageSessionInviteReceived += OnMessageSessionInviteReceived;
        Messaging.OnSessionInviteMessageRetrieved += OnSessionInviteMessageRetrieved;

        //Play + Callbacks
        Requests.OnCheckPlusResult += OnCheckPlusResult;

        // setup our attribute definitions
        Matching.ClearAttributeDefinitions();
        // SPLITSCREEN_PLAYERS is a per-member attribute (MemberBinary), while the other three are
        // session-wide; each value must fit the 256-byte size.
        Matching.AddAttributeDefinitionBin("SPLITSCREEN_PLAYERS", Matching.EnumAttributeType.MemberBinary, Matching.EnumAttributeMaxSize.Size256); // An array of local players on a guest's machine 
        Matching.AddAttributeDefinitionBin("ROOM", Matching.EnumAttributeType.Binary, Matching.EnumAttributeMaxSize.Size256); // Name of the lobby/room
        Matching.AddAttributeDefinitionBin("GAMETYPE", Matching.EnumAttributeType.Binary, Matching.EnumAttributeMaxSize.Size256); // Game Type (Online/offline
        Matching.AddAttributeDefinitionBin("REGION", Matching.EnumAttributeType.Binary, Matching.EnumAttributeMaxSize.Size256); // Region (EU, US, AS, etc

        // The registration result goes through ErrorHandler, which logs it and may show a dialog.
        ErrorHandler(Matching.RegisterAttributeDefinitions());

        // setup our attributes
        Matching.ClearAttributeDefinitions();
        // Sessions start with an empty split-screen list; ReloadLocalPlayers fills it once in a
        // session.
        Matching.AddSessionAttribute(new Matching.SessionAttribute() { name = "SPLITSCREEN_PLAYERS", binValue = string.Empty });

        Debug.Log("************************************ PS4 Party Manager Started");
    }

    // Update is called once per frame
    void Update()
    {
        Main.Update();
        // Tried every frame until ReInput.isReady is true; the flag then stops further passes.
        if (!_mouseDisabled && ReInput.isReady)
        {
            foreach (Player p in ReInput.players.Players)
            {
                p.controllers.RemoveController(ReInput.controllers.Mouse);
            }
            _mouseDisabled = true;
        }

        //Handle Check Plus
        if (_checkPlusBusy && _checkPlusPlayers.Count == 0)
        {
            _checkPlusCallbackMethod.Invoke(_checkPlusCallbackParameter);
            _checkPlusBusy = false;
        }
    }

    public string Room
    {
        get
        {
            // Null when not in a session or when no ROOM attribute exists; if the name appears
            // twice, the last match wins.
            string result = null;
            if (Matching.InSession)
            {
                Matching.Session session = Matching.GetSession();

                Matching.SessionAttributeInfo[] sessionAttributes = session.sessionAttributes;

                foreach (Matching.SessionAttributeInfo attrInfo in sessionAttributes)
                {
                    if (attrInfo.attributeName == "ROOM")
                    {
                        result = attrInfo.attributeBinValue;
                    }
                }
            }
            return result;
        }
        set
        {
            // The setter is asynchronous: the coroutine writes on a later frame, so reading Room
            // right after setting it can still return the old value.
            StartCoroutine(SetRoom(value));
            //Set region at the same time
            Region = PhotonNetwork.networkingPeer.CloudRegion.ToString();
        }
    }
    public string GameType
    {
        get
        {
            // Same lookup as Room, for the GAMETYPE attribute.
            string result = null;
            if (Matching.InSession)
            {
                Matching.Session session = Matching.GetSession();

                Matching.SessionAttributeInfo[] sessionAttributes = session.sessionAttributes;

                foreach (Matching.SessionAttributeInfo attrInfo in sessionAttributes)
                {
                    if (attrInfo.attributeName == "GAMETYPE")
                    {
                        result = attrInfo.attributeBinValue;
                    }
                }
            }
            return result;
        }
        set
        {
            StartCoroutine(SetGameType(value));
        }
    }
    public string Region
    {
        get
        {
            // Same lookup as Room, for the REGION attribute.
            string result = null;
            if (Matching.InSession)
            {
                Matching.Session session = Matching.GetSession();

                Matching.SessionAttributeInfo[] sessionAttributes = session.sessionAttributes;

                foreach (Matching.SessionAttributeInfo attrInfo in sessionAttributes)
                {
                    if (attrInfo.attributeName == "REGION")
                    {
                        result = attrInfo.attributeBinValue;
                    }
                }
            }
            return result;
        }
        set
        {
            StartCoroutine(SetRegion(value));
        }
    }

    public bool IsHost
    {
        get { return Matching.IsHost; }
    }

    public bool InSession
    {
        get { return Matching.InSession; }
    }

    void PollControllers()
    {
    }

    bool SignedInPSN(int padSlot)
    {
        return false;
    }
    bool IsPrimaryUser(int padSlot)
    {
        return false;
    }
    Sony.NP.ErrorCode ErrorHandler(Sony.NP.ErrorCode errorCode = Sony.NP.ErrorCode.DEFAULT)
    {
        // DEFAULT is not NONE, so callers without a code always make it consult Matching's last
        // error.
        if (errorCode != Sony.NP.ErrorCode.NONE)
        {
            Debug.Log("ErrorHandler: Not OK");
            ResultCode result = new ResultCode();
            Matching.GetLastError(out result);
            // If the stored last error is NONE, no dialog is shown and the passed code is returned
            // unchanged.
            if (result.lastError != Sony.NP.ErrorCode.NONE)
            {
                Debug.Log("Error: " + result.className + ": " + result.lastError + ", sce error 0x" + result.lastErrorSCE.ToString("X8"));

                // Known codes get a localized in-game dialog; any other code goes to the system
                // error dialog with the raw SCE value.
                string message = GetErrorMessageString(result.lastErrorSCE);
                if (!string.IsNullOrEmpty(message))
                {
                    Singleton<UIDialog>.Instance.ShowDialogMessage(LocalizationManager.GetTermTranslation(message));
                }
                else
                {
                    Sony.PS4.Dialog.Common.ShowErrorMessage((uint)result.lastErrorSCE);
                }
                return result.lastError;
            }
        }
        else
        {
            Debug.Log("ErrorHandler : OK");
        }

        return errorCode;
    }
    string GetErrorMessageString(int errorSceInt)
    {
        // Negative ints format as their two's-complement hex, so codes with the high bit set still
        // compare equal to these 0x8-prefixed strings; any unlisted code yields an empty string.
        string errorSceHex = "0x" + errorSceInt.ToString("X8");
        string message = String.Empty;
        if (errorSceHex == "0x80550D19") //Session full
        {
            message = "PS4-error-sessionfull";
        }
        if (errorSceHex == "0x80552C44") //Already in Session
        {
            message = "PS4-error-alreadyinsession";
        }
        return message;
    }

    void OnMessageSessionInviteAccepted(PluginMessage msg)
    {
        Debug.Log("************************************ Session Invite Accepted");
    }
    void OnMessageSessionInviteReceived(PluginMessage msg)
    {
        Debug.Log("************************************ Session Invite Received");
    }
    void OnSessionInviteMessageRetrieved(PluginMessage msg)
    {
        Debug.Log("************************************ Session Invite Message Retrieved > Joining Session");
        // Uses the same password string that InviteFriend creates sessions with.
        Matching.JoinInvitedSession("password");
    }

    void OnNPInitialized(PluginMessage msg)
    {
        Debug.Log("************************************ NP Initialized");
    }

    void OnMatchingCreatedSession(PluginMessage msg)
    {
        // After creation: publish local split-screen names, rebuild Players, then send the
        // deferred invite if one was requested.
        Debug.Log("************************************ Created Session");
        ReloadLocalPlayers();
        RequestPartyMemberList();
        if (_inviteFriendAfterSessionCreated)
        {
            InviteFriend();
            _inviteFriendAfterSessionCreated = false;
        }
    }
    void OnMatchingJoinedSession(PluginMessage msg)
    {
        Debug.Log("************************************ Joined Session");
        // Joining republishes local names but does not rebuild Players; that happens in
        // OnMatchingUpdatedSession.
        ReloadLocalPlayers();
    }
    void OnMatchingUpdatedSession(PluginMessage msg)
    {
        Debug.Log("************************************ Updated Session");
        RequestPartyMemberList();
    }
    void OnMatchingLeftSession(PluginMessage msg)
    {
        Debug.Log("************************************ Left Session");
        // ReloadLocalPlayers does nothing unless Matching still reports a session.
        ReloadLocalPlayers();
    }
    void OnMatchingSessionDestroyed(PluginMessage msg)
    {
        Debug.Log("************************************ Session Destroyed");
        ReloadLocalPlayers();
    }
    void OnMatchingJoinInvalidSession(PluginMessage msg)
    {
        Debug.Log("Failed to join session.");
        ErrorHandler(Sony.NP.ErrorCode.DEFAULT);
    }
    void OnSessionError(PluginMessage msg)
    {
        Debug.Log("OnSessionError");
        ErrorHandler(Sony.NP.ErrorCode.DEFAULT);
    }



    void OnCheckPlusResult(PluginMessage msg)
    {
        bool passed;
        int userId;
        // Results arrive one per requested user, each carrying the user it refers to.
        Sony.NP.Requests.GetCheckPlusResult(msg, out passed, out userId);

        // A failure while a check is pending cancels the whole check; a failure with no check
        // pending falls to the else branch and removes the user.
        if (!passed && _checkPlusBusy)
        {
            _checkPlusBusy = false;
            Singleton<UIMenuFader>.Instance.FadeIn();
            // The current user is switched to the failing one for the upsell dialog and restored
            // right after.
            int currentUser = Sony.NP.User.GetCurrentUserId();
            Sony.NP.User.SetCurrentUserId(userId);
            Sony.NP.Dialogs.Commerce(Sony.NP.Dialogs.CommerceDialogMode.UpSell_Specific, Sony.NP.Requests.PlusFeature.Multiplayer);
            Sony.NP.User.SetCurrentUserId(currentUser);
        }
        else
        {
            //If not locked a list of the passes is done and issent back. All are result true, so you need to use an arrayList for this to check the passes. 
            _checkPlusPlayers.Remove(userId);
        }
    }

    /// <summary>
    /// Example: member M1 with no list and member M2 publishing ["A","B"] gives Players = [M1, M2,
    /// A, B]; each member's split-screen names follow that member.
    /// </summary>
    void RequestPartyMemberList()
    {
        Debug.Log("************************************ Reloading Player List");
        Players = new List<PartyPlayer>();

        Matching.SessionMemberInfo hostMember = new Matching.SessionMemberInfo();

        int i = 0;
        Matching.Session session = Matching.GetSession();
        foreach (Matching.SessionMemberInfo info in session.members)
        {
            // Asks the toolkit for each member's profile by NP ID.
            Sony.NP.User.RequestRemoteUserProfileForNpID(info.npID);
            Debug.Log ("Requesting profile for member with ID " + info.npOnlineID);

            PartyPlayer player = new PartyPlayer();
            player.Name = info.npOnlineID;
            Players.Add(player);

            if (info.joinDate > hostMember.joinDate)
                hostMember = info;

            // memberAttributes is read by the same index i as members, so the two arrays are
            // walked in step.
            Matching.SessionAttributeInfo[] memberAttributes = session.memberAttributes[i];

            string listOfPlayers = string.Empty;
            foreach (Matching.SessionAttributeInfo memberAttributeInfo in memberAttributes)
            {
                if (memberAttributeInfo.attributeName == "SPLITSCREEN_PLAYERS")
                {
                    listOfPlayers = memberAttributeInfo.attributeBinValue;
                }
            }

            if (!String.IsNullOrEmpty(listOfPlayers))
            {
                // Entries from this attribute are marked IsLocal whichever member published them.
                List<string> splitscreenNames = (List<string>)SerializationHelper.Instance.Deserialize(listOfPlayers, typeof(List<string>));
                foreach (string splitscreenName in splitscreenNames)
                {
                    PartyPlayer lPlayer = new PartyPlayer();
                    lPlayer.Name = splitscreenName;
                    lPlayer.IsLocal = true;
                    Players.Add(lPlayer);

                    Debug.Log("Adding splitscreen player : " + lPlayer.Name);
                }
            }
            i++;
        }

        // The UI is refreshed only when PartyManager has a UIManager.
        if (Singleton<PartyManager>.Instance.UIManager != null)
        {
            Singleton<PartyManager>.Instance.UIManager.ReloadPlayerList(Players);
        }
    }

    /// <summary>
    /// Example: local IDs [0,1,2] publish two names, since player 0 is skipped; GetPlayerName
    /// returns the same translated term for every ID.
    /// </summary>
    void ReloadLocalPlayers()
    {
        if (Matching.InSession)
        {
            // Publishes this machine's split-screen players (all but player 0) for RequestPartyMemberList.
            List<string> names = new List<string>();
            foreach (int id in Singleton<PartyManager>.Instance.LocalPlayers)
            {
                if (id != 0)
                    names.Add(GetPlayerName(id));
            }
            // Clearing first keeps the request to this one attribute.
            Matching.ClearModifySessionAttributes();
            Matching.AddModifySessionAttribute(new Matching.ModifySessionAttribute() { name = "SPLITSCREEN_PLAYERS", binValue = SerializationHelper.Instance.Serialize(names, typeof(List<string>)) });
            // MemberBinary targets this member's attributes instead of the session-wide ones.
            ErrorHandler(Matching.ModifySession(Matching.EnumAttributeType.MemberBinary));
        }
    }

    public void Reload()
    {
        ReloadLocalPlayers();
    }

    public void InviteFriend()
    {
        // Without a session, it creates one and defers the invite to OnMatchingCreatedSession.
        if (!InSession)
        {
            Debug.Log("************************************ Creating Session");
            _inviteFriendAfterSessionCreated = true;
            if (Singleton<PartyManager>.Instance.UIManager != null)
            {
                Singleton<PartyManager>.Instance.UIManager.ShowLoading();
            }
            ErrorHandler(Matching.CreateFriendsSession("Broken Bots", 0, 0, Settings.MaxNumberOfPartyPlayers, Settings.MaxNumberOfPartyPlayers, "password", Matching.FlagSessionCreate.BlockingFromAnyone, "Online"));
        }
        else
        {
            // Example: a maximum of 4 with 3 entries in Players allows 1 invite; split-screen
            // entries in Players take slots too.
            int num_invites = Settings.MaxNumberOfPartyPlayers - Players.Count;
            Matching.InviteToSession("Play Broken Bots with me!", num_invites);
        }
    }
    public void JoinGame()
    {
        // Outside a session Room is null, so nothing happens.
        if (!String.IsNullOrEmpty(Room))
        {
            // The room name is stored under "Selected Game" before the "Level" scene loads.
            PlayerPrefs.SetString("Selected Game", Room);
            Application.LoadLevel("Level");
        }
    }
    public void LeaveParty()
    {
        if (Matching.InSession)
        {
            Matching.LeaveSession();
        }
    }

    public void UpdateLocalPlayers()
    {
        this.ReloadLocalPlayers();
    }

    public string GetPlayerName(int id)
    {
        return LocalizationManager.GetTermTranslation("unknown player");
    }


    public void NotifyPlus(bool multiplayer)
    {
    }
    public void NotifyPlus(int slot, bool multiplayer)
    {
    }

    public void CheckPlayRequirements(Action<string> callbackMethod, string parameter)
    {
        // Checks every local player of PartyManager, passing the caller's parameter through.
        CheckPlus(callbackMethod, parameter, Singleton<PartyManager>.Instance.LocalPlayers);
    }

    public void CheckLocalPlayerRequirements(int playerId, Action<string> callbackMethod)
    {
        Debug.Log("*************************** Checking Local Player Requirements");
        // Checks one player and hands its ID, as a string, to the callback.
        CheckPlus(callbackMethod, playerId.ToString(), new List<int> { playerId });
    }

    /// <summary>
    /// Asks the toolkit for a Plus check of each user; Update invokes the callback once all have passed.
    /// </summary>
    void CheckPlus(Action<string> callbackMethod, string parameter, List<int> users)
    {
        // A new check overwrites the callback, parameter and pending list of any check still
        // running.
        _checkPlusCallbackMethod = callbackMethod;
        _checkPlusCallbackParameter = parameter;
        // A copy, so removals in OnCheckPlusResult leave the caller's list untouched.
        _checkPlusPlayers = new List<int>(users);
        _checkPlusBusy = true;
        foreach (int userId in users)
        {
            Sony.NP.Requests.CheckPlus(userId, Sony.NP.Requests.PlusFeature.Multiplayer);
        }
    }

    IEnumerator SetRoom(string roomName, float delay = 0)
    {
        // A delay of 0 still yields, so the write runs on a later frame.
        yield return new WaitForSeconds(delay);
        if (Matching.InSession)
        {
            // Only the host writes; a guest, or a call outside a session, drops the value without
            // retrying.
            if (Matching.IsHost)
            {
                Matching.ClearModifySessionAttributes();
                Matching.AddModifySessionAttribute(new Matching.ModifySessionAttribute() { name = "ROOM", binValue = roomName });
                if (Matching.ModifySession(Matching.EnumAttributeType.Binary) != Sony.NP.ErrorCode.NONE)
                {
                    Debug.Log("Modify Session Failed > Trying again in 5 seconds");
                    // Retries after 5 seconds with no limit, as long as the session exists and
                    // this machine is host.
                    StartCoroutine(SetRoom(roomName, 5));
                }
            }
        }
    }

    IEnumerator SetGameType(string gameType, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        if (Matching.InSession)
        {
            if (Matching.IsHost)
            {
                // Same host-only write and 5-second retry as SetRoom, for GAMETYPE.
                Matching.ClearModifySessionAttributes();
                Matching.AddModifySessionAttribute(new Matching.ModifySessionAttribute() { name = "GAMETYPE", binValue = gameType });
                if (Matching.ModifySession(Matching.EnumAttributeType.Binary) != Sony.NP.ErrorCode.NONE)
                {
                    Debug.Log("Modify Session Failed > Trying again in 5 seconds");
                    StartCoroutine(SetGameType(gameType, 5));
                }
            }
        }
    }

    IEnumerator SetRegion(string region, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        if (Matching.InSession)
        {
            if (Matching.IsHost)
            {
                // Same host-only write and 5-second retry as SetRoom, for REGION.
                Matching.ClearModifySessionAttributes();
                Matching.AddModifySessionAttribute(new Matching.ModifySessionAttribute() { name = "REGION", binValue = region });
                if (Matching.ModifySession(Matching.EnumAttributeType.Binary) != Sony.NP.ErrorCode.NONE)
                {
                    Debug.Log("Modify Session Failed > Trying again in 5 seconds");
                    StartCoroutine(SetRegion(region, 5));
                }
            }
        }
    }
}
