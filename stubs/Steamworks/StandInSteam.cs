// Host side of the Steam stand-in: starts the Steam client as a user, plays friends who own, join and change
// lobbies or invite this user, and keeps the user's stats and achievements on the "server". Also holds
// the in-process Steam service the Steamworks stand-in answers from, and the callback queue that SteamManager
// pumps each frame.
using System;
using System.Collections.Generic;
using Steamworks;

namespace StandIn
{
    public static class Steam
    {
        internal class Lobby
        {
            public ulong Owner;
            public int Limit;
            public readonly List<ulong> Members = new List<ulong>();
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
            public readonly Dictionary<(ulong, string), string> MemberData = new Dictionary<(ulong, string), string>();
        }

        internal static readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
        internal static readonly Dictionary<ulong, Lobby> Lobbies = new Dictionary<ulong, Lobby>();
        internal static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        internal static readonly Dictionary<string, int> StoredStats = new Dictionary<string, int>();
        internal static readonly HashSet<string> Achievements = new HashSet<string>();
        internal static readonly HashSet<string> StoredAchievements = new HashSet<string>();
        internal static readonly Dictionary<ulong, string> Items = new Dictionary<ulong, string>();
        internal static readonly Dictionary<ulong, string> Titles = new Dictionary<ulong, string>();
        private static readonly List<Action> _pending = new List<Action>();
        internal static bool Running;
        internal static ulong UserId;
        internal static uint AppId;
        internal static bool StatsReceived;
        internal static EResult NextStoreResult;
        internal static ulong LastCall;
        private static ulong _lastLobby;

        static Steam()
        {
            Engine.Resetting += Clear;
            Clear();
        }

        /// <summary>The dialog last opened with SteamFriends.ActivateGameOverlay, or null.</summary>
        public static string Overlay { get; internal set; }

        /// <summary>Starts the Steam client, signed in as the given user, running the given app.</summary>
        public static void Start(ulong steamId, string personaName, uint appId = 480)
        {
            Running = true;
            UserId = steamId;
            AppId = appId;
            Names[steamId] = personaName;
        }

        public static void AddFriend(ulong steamId, string personaName)
        {
            Names[steamId] = personaName;
        }

        /// <summary>A friend creates a lobby; returns its id (for JoinLobby, InviteToLobby, "+connect_lobby").</summary>
        public static ulong CreateLobby(ulong ownerId, int maxMembers)
        {
            return NewLobby(ownerId, maxMembers);
        }

        /// <summary>The newest lobby the member is in (0 if none).</summary>
        public static ulong LobbyOf(ulong memberId)
        {
            ulong found = 0;
            foreach (var pair in Lobbies) if (pair.Value.Members.Contains(memberId)) found = Math.Max(found, pair.Key);
            return found;
        }

        /// <summary>A friend enters the lobby; its members here get LobbyChatUpdate_t.</summary>
        public static void JoinLobby(ulong lobbyId, ulong memberId)
        {
            var lobby = Lobbies[lobbyId];
            lobby.Members.Add(memberId);
            if (lobby.Members.Contains(UserId)) Callback<LobbyChatUpdate_t>.Post(new LobbyChatUpdate_t());
        }

        /// <summary>The lobby's owner sets a data key.</summary>
        public static void SetLobbyData(ulong lobbyId, string key, string value)
        {
            SetData(Lobbies[lobbyId], key, value);
        }

        /// <summary>A member of the lobby sets a data key of its own.</summary>
        public static void SetLobbyMemberData(ulong lobbyId, ulong memberId, string key, string value)
        {
            SetMemberData(Lobbies[lobbyId], memberId, key, value);
        }

        /// <summary>The user accepts a friend's invite to the lobby in the overlay: GameLobbyJoinRequested_t.</summary>
        public static void InviteToLobby(ulong lobbyId)
        {
            Callback<GameLobbyJoinRequested_t>.Post(new GameLobbyJoinRequested_t { m_steamIDLobby = new CSteamID(lobbyId) });
        }

        /// <summary>Sets a stat as stored on the server (read by the next RequestCurrentStats).</summary>
        public static void SetStoredStat(string name, int value)
        {
            StoredStats[name] = value;
        }

        /// <summary>A stat as last written by StoreStats (0 if never).</summary>
        public static int GetStoredStat(string name)
        {
            int value;
            StoredStats.TryGetValue(name, out value);
            return value;
        }

        /// <summary>Whether an achievement was unlocked and written by StoreStats.</summary>
        public static bool IsAchievementStored(string name)
        {
            return StoredAchievements.Contains(name);
        }

        /// <summary>A workshop item finishes installing into the folder: ItemInstalled_t is posted.</summary>
        public static void InstallItem(ulong itemId, string folder)
        {
            Items[itemId] = folder;
            Callback<ItemInstalled_t>.Post(new ItemInstalled_t());
        }

        /// <summary>A workshop item is published under the title: details queries for it find it.</summary>
        public static void PublishItem(ulong itemId, string title)
        {
            Titles[itemId] = title;
        }

        /// <summary>Makes the next StoreStats answer with this result: a result other than OK writes nothing
        /// and reverts the local stats and achievements to the stored ones.</summary>
        public static void FailNextStore(EResult result)
        {
            NextStoreResult = result;
        }

        internal static void Post(Action callback)
        {
            _pending.Add(callback);
        }

        /// <summary>Delivers the callbacks posted so far; those they post wait for the next run.</summary>
        internal static void RunCallbacks()
        {
            var batch = _pending.ToArray();
            _pending.Clear();
            foreach (var callback in batch) callback();
        }

        internal static ulong NewLobby(ulong ownerId, int maxMembers)
        {
            var lobby = new Lobby { Owner = ownerId, Limit = maxMembers };
            lobby.Members.Add(ownerId);
            Lobbies[++_lastLobby] = lobby;
            return _lastLobby;
        }

        internal static Lobby Joined(CSteamID id)
        {
            Lobby lobby;
            return Lobbies.TryGetValue(id.m_SteamID, out lobby) && lobby.Members.Contains(UserId) ? lobby : null;
        }

        internal static void Leave(ulong lobbyId, ulong memberId)
        {
            Lobby lobby;
            if (!Lobbies.TryGetValue(lobbyId, out lobby) || !lobby.Members.Remove(memberId)) return;
            if (lobby.Members.Count == 0) Lobbies.Remove(lobbyId);
            else if (lobby.Owner == memberId) lobby.Owner = lobby.Members[0];
        }

        internal static void SetData(Lobby lobby, string key, string value)
        {
            lobby.Data[key] = value;
            if (lobby.Members.Contains(UserId)) Callback<LobbyDataUpdate_t>.Post(new LobbyDataUpdate_t());
        }

        internal static void SetMemberData(Lobby lobby, ulong memberId, string key, string value)
        {
            lobby.MemberData[(memberId, key)] = value;
            if (lobby.Members.Contains(UserId)) Callback<LobbyDataUpdate_t>.Post(new LobbyDataUpdate_t());
        }

        internal static void Revert()
        {
            Copy(StoredStats, StoredAchievements, Stats, Achievements);
        }

        internal static void Copy(Dictionary<string, int> stats, HashSet<string> achievements, Dictionary<string, int> toStats, HashSet<string> toAchievements)
        {
            toStats.Clear();
            foreach (var pair in stats) toStats[pair.Key] = pair.Value;
            toAchievements.Clear();
            toAchievements.UnionWith(achievements);
        }

        private static void Clear()
        {
            Names.Clear();
            Lobbies.Clear();
            Stats.Clear();
            StoredStats.Clear();
            Achievements.Clear();
            StoredAchievements.Clear();
            Items.Clear();
            Titles.Clear();
            _pending.Clear();
            Running = false;
            UserId = 0;
            AppId = 0;
            StatsReceived = false;
            NextStoreResult = EResult.k_EResultOK;
            LastCall = 0;
            Overlay = null;
            _lastLobby = 109775240917762048UL;
        }
    }
}
