/*
 * Connects to Photon, enters a room and starts the match. Online, Start polls AttemptConnection
 * every 2 s, retrying stalled connections, until the client is ready and joins the lobby. Offline,
 * it goes straight to OnJoinedLobby. The lobby step joins the room saved in PlayerPrefs or creates
 * one, and failed creates and joins fall back to each other. Once in a room, match data is loaded
 * from the room properties, music starts, and after a short delay the master client starts the
 * round.
 */
using Assets.Scripts;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ConnectAndSpawn : MonoBehaviour {
	/// <summary>
	/// Scene start time, used to give up on connecting after MaxLoadingScreenTime.
	/// </summary>
	private float _startTime;

	/// <summary>
	/// Time of the last ConnectToBestCloudServer call. Start sets it to -10 so it lies in the past.
	/// </summary>
	public float LastConnectionAttemptInLevel { get; set; }

	private bool happened;

	/// <summary>
	/// Room properties built by CreateRoom; in offline mode OnJoinedRoom uses these instead of the
	/// network room's.
	/// </summary>
	private Hashtable _hashTable;

	/// <summary>
	/// Seconds DelayedJoin waits before the master client starts the round.
	/// </summary>
	private float joinedRoomDelay = 2f;

	/// <summary>
	/// GenerateRoomName draws three words with repetition, giving 26×26×26 = 17,576 possible names.
	/// </summary>
	private string[] _phoneticAlphaBet = new string[] {
	"Alfa",
	"Bravo",
	"Charlie",
	"Delta",
	"Echo",
	"Foxtrot",
	"Golf",
	"Hotel",
	"India",
	"Juliett",
	"Kilo",
	"Lima",
	"Mike",
	"November",
	"Oscar",
	"Papa",
	"Quebec",
	"Romeo",
	"Sierra",
	"Tango",
	"Uniform",
	"Victor",
	"Whiskey",
	"XRay",
	"Yankee",
	"Zulu"
	};

	// Use this for initialization
	void Start() {
		_startTime = Time.time;
		happened = false;
		LastConnectionAttemptInLevel = -10f;

		// In offline mode the client disconnects before the offline flag is switched on.
		if (GameManager.Instance.MatchManager != null) {
			if (GameManager.Instance.MatchManager.OfflineMode) {
				PhotonNetwork.Disconnect();
				PhotonNetwork.offlineMode = GameManager.Instance.MatchManager.OfflineMode;
			}
		}

		if (!PhotonNetwork.offlineMode) {
			// Runs at once and then every 2 s until AttemptConnection cancels itself after
			// connecting.
			InvokeRepeating("AttemptConnection", 0.0f, 2f);
		} else {
			// No lobby callback arrives offline, so the lobby step is called directly.
			OnJoinedLobby();
		}
	}

	public void AttemptConnection() {
		// Photon not connected
		if (!PhotonNetwork.connectedAndReady) {
			// After MaxLoadingScreenTime seconds without a ready connection, the player sees the
			// disconnect dialog and the Menu scene is loaded.
			if (_startTime + Settings.MaxLoadingScreenTime < Time.time) {
				Singleton<UIDialog>.Instance.ShowDialogMessage(I2.Loc.LocalizationManager.GetTermTranslation("message-disconnected").ToUpper());
				Application.LoadLevel("Menu");
			}
		}

		// Three cases: not connecting at all starts an attempt; connecting for longer than
		// MaxConnectingDuration restarts it (an attempt at 4 s with a 10 s limit retries on the
		// first poll after 14 s); ready stops polling and joins the lobby.
		if (!PhotonNetwork.connectedAndReady && !PhotonNetwork.connecting) {
			LastConnectionAttemptInLevel = Time.time;
			PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
		} else if (!PhotonNetwork.connectedAndReady) {
			if (LastConnectionAttemptInLevel + Settings.MaxConnectingDuration < Time.time) {
				LastConnectionAttemptInLevel = Time.time;
				PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
			}
		} else {
			CancelInvoke("AttemptConnection");
			PhotonNetwork.JoinLobby();
		}
	}

	// Update is called once per frame
	void Update() {
	}


	/// <summary>
	/// Called by Photon after JoinLobby succeeds, and directly from Start when offline.
	/// </summary>
	void OnJoinedLobby() {
		string roomToJoinIfPrefsAreSet = null;
		if (PlayerPrefs.HasKey("Selected Game")) {
			roomToJoinIfPrefsAreSet = PlayerPrefs.GetString("Selected Game");
		}

		// An empty or missing saved room, or offline mode, creates a new room; otherwise the saved
		// room is joined by name.
		if (string.IsNullOrEmpty(roomToJoinIfPrefsAreSet) || PhotonNetwork.offlineMode) {
			CreateRoom();
		} else {
			PhotonNetwork.JoinRoom(roomToJoinIfPrefsAreSet);
		}
	}

	void CreateRoom() {
		// get stored match data
		var roundmatchdata = GameManager.Instance.MatchManager.GetNextRoundMatchData();
		// Without next-round data no room is created and the flow stops here.
		if (roundmatchdata == null) {
			return;
		}
		_hashTable = roundmatchdata.GetHashTable();
		// Every custom property key is passed as a property listed in the lobby.
		string[] hashKeys = _hashTable.Keys.Select(k => (string)k).ToArray();

		string customRoomName;
		// AutoPilot always uses the same room name; otherwise a random three-word name is
		// generated.
		if (Settings.AutoPilot) {
			customRoomName = "Alpha-Bravo-Charlie";
		} else {
			customRoomName = GenerateRoomName();
		}
		var maxPlayers = roundmatchdata.MapData.Info.MaximumPlayers;

		// Survival ignores the map's player limit and uses MaxNumberOfSurvivalPlayers.
		if (GameManager.Instance.SelectedGameType == Assets.Scripts.Enumerations.GameTypes.Survival) {
			maxPlayers = Settings.MaxNumberOfSurvivalPlayers;
		}

		// The room is created visible and open, carrying the round properties.
		PhotonNetwork.CreateRoom(customRoomName, true, true, maxPlayers, _hashTable, hashKeys);
	}

	/// <summary>
	/// Called when a CreateRoom() call failed.
	/// </summary>
	void OnPhotonCreateRoomFailed() {
		// Together with the two handlers below this forms a loop: a failed create or join tries a
		// random room, and a failed random join creates a new room.
		PhotonNetwork.JoinRandomRoom();
	}

	/// <summary>
	/// Called when a JoinRoom() call failed.
	/// </summary>
	void OnPhotonJoinRoomFailed() {
		PhotonNetwork.JoinRandomRoom();
	}

	/// <summary>
	/// Called when a JoinRandom() call failed.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		CreateRoom();
	}

	/// <summary>
	/// Called by Photon on entering a room; offline, the room properties come from the local table
	/// instead.
	/// </summary>
	void OnJoinedRoom() {
		if (!PhotonNetwork.offlineMode) {
			Room roomData = PhotonNetwork.room;
			// set "joined party room" if host
			if (PartyManager.Instance.Manager.IsHost) {
				// update party manager
				PartyManager.Instance.Manager.Room = roomData.name;
				PartyManager.Instance.Manager.Region = PhotonNetwork.networkingPeer.CloudRegion.ToString();
				PartyManager.Instance.Manager.GameType = Application.loadedLevelName;
			}
			var customProperties = roomData.customProperties;
			StartMatch(customProperties);
		} else {
			StartMatch(_hashTable);
		}

	}

	void StartMatch(Hashtable roomProperties) {
		GameManager.Instance.MatchManager.LoadRoundMatchData(roomProperties, true);
		Singleton<Music>.Instance.Play();
		// The round is started after a delay rather than right away.
		StartCoroutine(DelayedJoin());
	}

	IEnumerator DelayedJoin() {
		// Yields one frame at a time and subtracts deltaTime, so the wait lasts about
		// joinedRoomDelay seconds of frames.
		var timer = joinedRoomDelay;
		while (timer >= 0) {
			yield return 0;
			timer -= Time.deltaTime;
		}

		var room = PhotonNetwork.room;
		var customProperties = room.customProperties;
		// Only the master client starts the round, and only when the room has custom properties.
		if (customProperties != null) {
			if (PhotonNetwork.isMasterClient) {
				GameManager.Instance.MatchManager.StartRound();
			}
		}

		StopCoroutine("DelayedJoin");
	}

	string GenerateRoomName() {
		// A new System.Random seeded from the clock is created on each call.
		System.Random random = new System.Random();

		// Next's upper bound is exclusive, so indices run from 0 to 25 and cover every word.
		string wordOne = _phoneticAlphaBet[random.Next(0, _phoneticAlphaBet.Length)];
		string wordTwo = _phoneticAlphaBet[random.Next(0, _phoneticAlphaBet.Length)];
		string wordThree = _phoneticAlphaBet[random.Next(0, _phoneticAlphaBet.Length)];

		return wordOne + "-" + wordTwo + "-" + wordThree;
	}
}
