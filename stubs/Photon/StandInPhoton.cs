// Host-side controls of the in-process Photon service (the game never calls these): rooms held by other
// players, other players joining a room, their clients' copies of networked objects, the RPCs sent to them.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace StandIn
{
    public static class PhotonService
    {
        /// <summary>The RPCs sent to the other clients (Others, OthersBuffered): view id and method name.</summary>
        public static IReadOnlyList<(int viewID, string method)> SentToOthers { get { return PhotonNetwork.SentToOthers; } }

        /// <summary>Adds a room that other players hold, so JoinRoom / JoinRandomRoom can find it.</summary>
        public static Room AddRoom(string name, int maxPlayers, int players, Hashtable properties = null, bool open = true, bool visible = true)
        {
            var room = new Room(name, visible, open, maxPlayers, properties);
            for (int i = 0; i < players; i++) AddPlayer(room);
            PhotonNetwork.Rooms.Add(room);
            return room;
        }

        /// <summary>Another player joins the room; the players in it hear of it next frame.</summary>
        public static PhotonPlayer AddPlayer(Room room)
        {
            var other = new PhotonPlayer(++room.lastActor);
            room.players.Add(other);
            if (room == PhotonNetwork.room) PhotonNetwork.Post(() => PhotonNetwork.Send("OnPhotonPlayerConnected", other));
            return other;
        }

        /// <summary>Another client's copy of a networked object, made here: a clone whose view keeps the id but
        /// is not this client's, so it reads what the original's view writes at each send.</summary>
        public static UnityEngine.GameObject RemoteCopy(UnityEngine.GameObject original)
        {
            var view = original.GetPhotonView();
            view._remote = true;
            try { return UnityEngine.Object.Instantiate(original); }
            finally { view._remote = false; }
        }
    }
}
